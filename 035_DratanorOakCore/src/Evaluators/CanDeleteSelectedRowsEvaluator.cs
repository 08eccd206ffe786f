/*
 * Reports whether the current selection can be deleted as whole rows, using the same steps as the
 * column check but with row keys. Each pipeline emission, plus one at subscription, re-reads
 * LastResult and runs CanDelete on its page object selections.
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
    public sealed class CanDeleteSelectedRowsEvaluator : ICanDeleteSelectedRowsEvaluator
    {
        private readonly ISelectionPipeline _selectionPipeline;

        public CanDeleteSelectedRowsEvaluator(ISelectionPipeline SelectionPipeline)
        {
            _selectionPipeline = SelectionPipeline;
        }

        /// <summary>
        /// Reading LastResult instead of the emitted value makes each answer reflect the pipeline's
        /// current state. StartWith supplies the first answer at subscription.
        /// </summary>
        public IObservable<bool> CanExecute =>
            _selectionPipeline.Select(x => Unit.Default)
                              .StartWith(Unit.Default)
                              .Select(_ => _selectionPipeline.LastResult)
                              .Select(x => x.PageObjectSelections)
                              .Select(CanDelete)
                              .DistinctUntilChanged();

        /// <summary>
        /// Returns false for zero or several page objects, for a non-table object, or when no rows
        /// are selected. With row {1} selected, cells (1,A) and (1,B) give true, while adding cell
        /// (2,A) makes it false.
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
            var selectedStructureRowKeys = cellSelectionTable.SelectedRowKeysSet;
            if (selectedStructureRowKeys.IsEmpty)
            {
                return false;
            }

            if (cellSelectionTable.SelectedCellKeys.Any(x => !selectedStructureRowKeys.Contains(x.RowKey)))
            {
                return false;
            }

            return true;
        }
    }
}
