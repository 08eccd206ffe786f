/*
 * Finds one tag by key, runs a nested tag-to-tag process on it and writes the result back into the
 * page object's tag collection. The remove-filter processes are tag-to-tag steps of the kind it
 * takes.
 */
using Dratanor.Oak.Core.DocumentModel;
using System;

namespace Dratanor.Oak.Core.Processes.TagProcesses;

public sealed class ChangeTagProcess : IProcess<IModifiablePageObject, IModifiablePageObject>
{
    private readonly IProcess<Tag, Tag> _process;
    private readonly TagKey _tagKey;

    public ChangeTagProcess(TagKey tagKey, IProcess<Tag, Tag> process)
    {
        _tagKey = tagKey;
        _process = process ?? throw new ArgumentNullException(nameof(process));
    }

    public IModifiablePageObject Resolve(IModifiablePageObject input)
    {
        var tags = input.TagCollection;

        var tag = tags.GetTag(_tagKey);

        // An absent key throws InvalidOperationException before the nested process runs.
        if (!tag.HasValue)
        {
            throw new InvalidOperationException("The TagCollection did not contain a Tag for the given TagKey");
        }

        var oldTag = tag.Value;

        var newTag = _process.Resolve(oldTag);

        // The transformed tag replaces the old one through SetTag, and the page object is returned
        // with that collection.
        tags = tags.SetTag(newTag);

        return input.WithTagCollection(tags);
    }
}
