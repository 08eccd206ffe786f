/*
 * Removes the tag with a given key from a page object's tag collection and returns the object
 * carrying that collection.
 */
using Dratanor.Oak.Core.DocumentModel;

namespace Dratanor.Oak.Core.Processes.TagProcesses;

public sealed class RemoveTagProcess : IProcess<IModifiablePageObject, IModifiablePageObject>
{
    private readonly TagKey _tagKey;

    public RemoveTagProcess(TagKey tagKey)
    {
        _tagKey = tagKey;
    }

    public IModifiablePageObject Resolve(IModifiablePageObject input)
    {
        var tags = input.TagCollection;

        tags = tags.RemoveTag(_tagKey);

        return input.WithTagCollection(tags);
    }
}
