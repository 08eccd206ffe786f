/*
 * Adds one tag to a page object's tag collection and returns the object carrying the new
 * collection.
 */
using Dratanor.Oak.Core.DocumentModel;
using System;

namespace Dratanor.Oak.Core.Processes.TagProcesses;

public sealed class AddTagProcess : IProcess<IModifiablePageObject, IModifiablePageObject>
{
    private readonly Tag _tag;

    public AddTagProcess(Tag tag)
    {
        // A null tag is rejected at construction, so Resolve always has a tag to add.
        _tag = tag ?? throw new ArgumentNullException(nameof(tag));
    }

    public IModifiablePageObject Resolve(IModifiablePageObject input)
    {
        var tags = input.TagCollection;

        tags = tags.AddTag(_tag);

        return input.WithTagCollection(tags);
    }
}
