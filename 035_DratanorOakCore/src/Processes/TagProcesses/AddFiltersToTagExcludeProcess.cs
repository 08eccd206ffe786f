/*
 * Adds a list of filters to the exclude side of one existing tag on a page object, then returns
 * the object with the updated tag collection.
 */
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Filtering;
using Dratanor.Foundation;
using System;

namespace Dratanor.Oak.Core.Processes.TagProcesses;

public sealed class AddFiltersToTagExcludeProcess : IProcess<IModifiablePageObject, IModifiablePageObject>
{
    private readonly FunctionalList<IFilter> _filters;
    private readonly TagKey _tagKey;

    public AddFiltersToTagExcludeProcess(TagKey tagKey, FunctionalList<IFilter> filters)
    {
        _tagKey = tagKey;
        _filters = filters;
    }

    public IModifiablePageObject Resolve(IModifiablePageObject input)
    {
        var tags = input.TagCollection;
        var tag = tags.GetTag(_tagKey);
        // A missing tag is an error here; the process never creates one.
        if (!tag.HasValue)
        {
            throw new InvalidOperationException("Cannot add filters to tag that did not exist");
        }

        var updated = tag.Value.AddToExclude(_filters);
        // The changed tag takes effect only once SetTag puts it into the collection and
        // WithTagCollection returns that collection on the page object.
        tags = tags.SetTag(updated);

        return input.WithTagCollection(tags);
    }
}
