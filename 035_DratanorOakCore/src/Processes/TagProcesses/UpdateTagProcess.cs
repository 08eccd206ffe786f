/*
 * Puts a new version of a tag into a page object's collection through SetTag and returns the
 * object carrying the updated collection.
 */
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Foundation;

namespace Dratanor.Oak.Core.Processes.TagProcesses;

public sealed class UpdateTagProcess : IProcess<IModifiablePageObject, IModifiablePageObject>
{
    private readonly Tag _newTag;

    public UpdateTagProcess(Tag newTag)
    {
        _newTag = newTag;
    }

    public IModifiablePageObject Resolve(IModifiablePageObject input)
        => input.TagCollection.SetTag(_newTag).Pipe(input.WithTagCollection);
}
