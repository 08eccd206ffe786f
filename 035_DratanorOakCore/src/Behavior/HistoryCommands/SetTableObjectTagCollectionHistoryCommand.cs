/*
 * Read-only request to replace the tag collection of one table object, found by page object key;
 * neither value is checked for null here.
 */
using Dratanor.Oak.Core.DocumentModel;

namespace Dratanor.Oak.Core.Behavior.HistoryCommands
{
    public sealed class SetTableObjectTagCollectionHistoryCommand
    {
        public SetTableObjectTagCollectionHistoryCommand(PageObjectKey pageObjectKey, TagCollection tagCollection)
        {
            PageObjectKey = pageObjectKey;
            TagCollection = tagCollection;
        }

        public PageObjectKey PageObjectKey { get; }
        public TagCollection TagCollection { get; }
    }
}
