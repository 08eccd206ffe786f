/*
 * Reports whether the current selection can be deleted as whole columns, and re-evaluates each
 * time the selection pipeline emits. The check ignores the emitted value: it reads the pipeline's
 * LastResult and passes that result's page object selections to CanDelete.
 */
using System;
using System.Collections.Immutable;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;

using Dratanor.Oak.Core.Processes.Selection;
using Dratanor.Oak.Core.Tables;

namespace Dratanor.Oak.Core.Evaluators
{
    public sealed class CanDeleteSelectedColumnsEvaluator : ICanDeleteSelectedColumnsEvaluator
    {
        private readonly ISelectionPipeline _selectionPipeline;

        public CanDeleteSelectedColumnsEvaluator(ISelectionPipeline SelectionPipeline)
        {
            _selectionPipeline = SelectionPipeline;
        }

        /// <summary>
        /// StartWith gives a subscriber an answer at once, taken from the current LastResult,
        /// before any new selection arrives. DistinctUntilChanged keeps repeated answers from
        /// reaching it.
        /// </summary>
        public IObservable<bool> CanExecute =>
            _selectionPipeline.Select(x => Unit.Default)
                              .StartWith(Unit.Default)
                              .Select(_ => _selectionPipeline.LastResult)
                              .Select(x => x.PageObjectSelections)
                              .Select(CanDelete)
                              .DistinctUntilChanged();

        /// <summary>
        /// True only for a single table selection whose selected cells all lie in selected columns.
        /// For example, columns {A} with cells (1,A) and (2,A) gives true, but adding cell (1,B)
        /// gives false.
        /// </summary>
        private static bool CanDelete(ImmutableArray<IPageObjectSelectionResult> pageObjectSelectionResults)
        {
            if (pageObjectSelectionResults.Length != 1)
            {
                return false;
            }

            if (pageObjectSelectionResults[0] is not TableObjectSelectionResult tableSelectionResult)
            {
                return false;
            }

            var cellSelectionTable = tableSelectionResult.SelectionTable;
            var selectedStructureColumnKeys = cellSelectionTable.SelectedColumnKeysSet;
            if (selectedStructureColumnKeys.IsEmpty)
            {
                return false;
            }

            if (cellSelectionTable.SelectedCellKeys.Any(x => !selectedStructureColumnKeys.Contains(x.ColumnKey)))
            {
                return false;
            }

            return true;
        }
    }
}
