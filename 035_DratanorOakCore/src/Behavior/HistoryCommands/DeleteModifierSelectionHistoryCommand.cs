/*
 * Immutable command data that pairs a page object key with the selection manager used when
 * deleting a modifier selection.
 */
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.SelectionSystem;

namespace Dratanor.Oak.Core.Behavior.HistoryCommands
{
    public sealed class DeleteModifierSelectionHistoryCommand
    {
        /// <summary>
        /// Only the selection manager is null-checked, so a command can never be built without one.
        /// </summary>
        public DeleteModifierSelectionHistoryCommand(PageObjectKey pageObject,
            ISimpleSelectionManager selectionService)
        => (PageObject, SelectionService) = (pageObject, selectionService ?? throw new System.ArgumentNullException(nameof(selectionService)));

        public PageObjectKey PageObject { get; }

        public ISimpleSelectionManager SelectionService { get; }
    }
}
