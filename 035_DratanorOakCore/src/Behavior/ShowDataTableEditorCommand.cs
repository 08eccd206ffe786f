using System.Collections.Immutable;
using Dratanor.Data.Infrastructure;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Positioning;

namespace Dratanor.Oak.Core.Behavior
{
    /// <summary>
    /// Request to open the data table editor of one page object, with the given cells selected.
    /// </summary>
    public sealed class ShowDataTableEditorCommand
    {
        /// <summary>
        /// Without cells the editor opens with none selected; without a position it opens at the
        /// mouse position; the order decorator is on unless the caller turns it off (as for the
        /// table editor's command).
        /// </summary>
        public ShowDataTableEditorCommand(PageObjectKey pageObjectKey, ImmutableArray<CellDataKey> selectedCells = default, IFloatingEditorPositionContext floatingEditorPositionContext = null, bool useOrderDecorator = true)
        {
            PageObjectKey = pageObjectKey;
            SelectedCells = selectedCells.IsDefault ? ImmutableArray<CellDataKey>.Empty : selectedCells;
            FloatingEditorPositionContext = floatingEditorPositionContext ?? Positioning.FloatingEditorPositionContext.MousePositionInstance;
            UseOrderDecorator = useOrderDecorator;
        }

        public PageObjectKey PageObjectKey { get; }

        public ImmutableArray<CellDataKey> SelectedCells { get; }

        public IFloatingEditorPositionContext FloatingEditorPositionContext { get; }

        public bool UseOrderDecorator { get; }
    }
}
