/*
 * Carries a table's page object key to a handler that merges the table's selected cells. The
 * handler reads the selected cell keys from the selection pipeline's last result. It builds a
 * merge cell modifier active on the cell domain that includes only those keys. It then runs a
 * change process on the table that appends the modifier.
 */
using Dratanor.Analytics;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.Filtering.Filters;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using Dratanor.Oak.Core.Processes.Selection;

namespace Dratanor.Oak.Core.Behavior.HistoryCommands
{
    /// <summary>
    /// Merges the cells selected in one table (the cell context menu's "Merge cells").
    /// </summary>
    public sealed class AddMergeCellModifierCommand
    {
        public AddMergeCellModifierCommand(PageObjectKey pageObjectKey)
        {
            PageObjectKey = pageObjectKey;
        }

        public PageObjectKey PageObjectKey { get; }
    }

    /// <summary>
    /// Adds a merge cell modifier filtered to the cells selected when it runs; with no cell of the
    /// table selected nothing is added.
    /// </summary>
    [VisualizeProgress]
    public sealed class AddMergeCellModifierCommandHandler : ICommandHandler<AddMergeCellModifierCommand, ICommandContext>
    {
        private readonly ISelectionPipeline _selectionPipeline;

        public AddMergeCellModifierCommandHandler(ISelectionPipeline selectionPipeline)
        {
            // A null pipeline fails at construction rather than on first use.
            _selectionPipeline = selectionPipeline ?? throw new ArgumentNullException(nameof(selectionPipeline));
        }

        public void Execute(AddMergeCellModifierCommand command, ICommandContext ctx)
        {
            // Null when the key has no result in the last selection, or when its result is not a
            // table selection.
            var selectedCells = _selectionPipeline.LastResult.FindPageObjectResult<TableObjectSelectionResult>(command.PageObjectKey)?.SelectionTable.SelectedCellKeys;
            if (selectedCells == null || selectedCells.IsEmpty)
                return;

            // Each run gets a new unique filter key, so merging the same cells twice adds two
            // distinct filters.
            var modifier = MergeCellModifier.Default
                .WithActiveDomains(FilterDomain.Cells)
                .Include(SpecificCellsFilter.Create(FilterKey.CreateUnique(), selectedCells));

            // The change is applied, through the inner process below, to the page object with this
            // key.
            ctx.Run(new ChangePageObjectProcess<IModifiablePageObject>(command.PageObjectKey, new AddModifierToPageObjectProcess(modifier)));
        }

        private sealed class AddModifierToPageObjectProcess(IModifier modifier) : IProcess<IModifiablePageObject, IModifiablePageObject>
        {
            /// <summary>
            /// Add puts the modifier after those already present, and WithModifiers gives the
            /// object the process resolves to.
            /// </summary>
            public IModifiablePageObject Resolve(IModifiablePageObject pageObject) => pageObject.WithModifiers(pageObject.Modifiers.Add(modifier));
        }
    }
}
