using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.TableSelectionSystem;

namespace Dratanor.Oak.UI.Behavior.Commands
{
    /// <summary>
    /// Pastes the clipboard's cell data into a table object, starting at the anchor where the
    /// context menu was opened.
    /// </summary>
    public sealed class PasteCellDataFromClipboardCommand
    {
        public PasteCellDataFromClipboardCommand(PageObjectKey pageObjectKey, ISelectionBounds anchor)
        {
            PageObjectKey = pageObjectKey;
            Anchor = anchor;
        }

        public ISelectionBounds Anchor { get; }

        public PageObjectKey PageObjectKey { get; }
    }
}
