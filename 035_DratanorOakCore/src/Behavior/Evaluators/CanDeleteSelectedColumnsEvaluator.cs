/*
 * Decides whether the selected table columns can be deleted, recomputing on each selection
 * pipeline result. Each result's page object selections go through CanDelete, and
 * DistinctUntilChanged lets CheckCanExecute store and raise only when the verdict changes.
 * CanDelete accepts only a single table selection made of whole columns. It then allows deletion
 * if the table data is embedded, if composite data can remove every selected column, or if every
 * selected column's structure key differs from the key generated from its data key.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Reactive.Linq;
using Dratanor.Data.Infrastructure;
using Dratanor.Events;
using Dratanor.Oak.Core.Processes.Selection;
using Dratanor.Oak.Core.Processes.StructureProcesses;
using Dratanor.Oak.Core.Tables;

namespace Dratanor.Oak.Core.Behavior.Evaluators
{
    public sealed class CanDeleteSelectedColumnsEvaluator : ICommandEvaluator, IDisposable
    {
        private readonly ISelectionPipeline _selectionPipeline;

        private readonly IDisposable _subscription;

        private EventSource<ICommandEvaluator, EventArgs> _canExecuteChanged;
        private bool _canExecute;

        public CanDeleteSelectedColumnsEvaluator(ISelectionPipeline selectionPipeline)
        {
            _selectionPipeline = selectionPipeline ?? throw new ArgumentNullException(nameof(selectionPipeline));
            // StartWith gives a verdict for the selection already in place, instead of waiting for
            // the next pipeline result.
            _subscription = _selectionPipeline
                .StartWith(_selectionPipeline.LastResult)
                .Select(x => x.PageObjectSelections)
                .Select(CanDelete)
                .DistinctUntilChanged()
                .Subscribe(CheckCanExecute);
        }

        public IEvent<ICommandEvaluator, EventArgs> CanExecuteChanged => _canExecuteChanged.Get();

        private bool AreSelectedColumnsDuplicates(IEnumerable<StructureDimensionResult> dimensions)
        {
            // True when no selected column carries the key that GenerateDeterministicStructureKey
            // derives from its data key. Over no columns, All yields true.
            return dimensions.All(x => Structure.GenerateDeterministicStructureKey(x.DataKey) != x.StructureKey);
        }

        private bool AreSelectedColumnsEmbedded(IData data, IEnumerable<StructureDimensionResult> selectedColumns)
        {
            var dataColumns = selectedColumns.Select(x => x.DataKey);

            // Only CompositeData can report per column whether removal is allowed, so any other
            // data type fails this check.
            if(!(data is CompositeData compositeData))
            {
                return false;
            }

            // Every selected column's data key must be removable; one column that cannot be
            // removed fails the whole check.
            return dataColumns.All(x => compositeData.CanRemoveColumn(x));
        }

        private bool CanDelete(ImmutableArray<IPageObjectSelectionResult> pageObjectSelectionResults)
        {
            // Zero selected page objects, or several (for example two tables), disable the
            // command.
            if(pageObjectSelectionResults.Length != 1)
            {
                return false;
            }

            var tableResult = pageObjectSelectionResults[0];
            if(!(tableResult is TableObjectSelectionResult selectionResult))
            {
                return false;
            }

            var selectionTable = selectionResult.SelectionTable;
            var selectedCells = selectionTable.SelectedCellKeys;
            var selectedStructureColumnKeys = selectionTable.SelectedColumnKeysSet;

            // A table selection with no whole column selected gives nothing to delete.
            if(!selectedStructureColumnKeys.Any())
            {
                return false;
            }

            // Every selected cell must lie in a selected column. With column A selected plus a
            // stray cell in column B, deletion is refused.
            if(selectedCells.Any(x => !selectedStructureColumnKeys.Contains(x.ColumnKey)))
            {
                return false;
            }

            var data = selectionResult.TableObjectResult.DataService.Data;
            // Embedded data is enough on its own, and the column checks below are skipped.
            if(IsDataEmbedded(data))
            {
                return true;
            }

            // This is a lazy query, so each check that enumerates it runs the filter over the
            // structure's columns again.
            var structureColumns = GetSelectedColumns(selectionTable);
            if(AreSelectedColumnsEmbedded(data, structureColumns))
            {
                return true;
            }

            if(AreSelectedColumnsDuplicates(structureColumns))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Reached only when the verdict differs from the previous one, apart from the very first
        /// value.
        /// </summary>
        private void CheckCanExecute(bool canExecute)
        {
            _canExecute = canExecute;
            _canExecuteChanged.Raise(this, EventArgs.Empty);
        }

        private IEnumerable<StructureDimensionResult> GetSelectedColumns(CellSelectionTable selectionTable)
        {
            return selectionTable.CellTableResult.Structure.Columns
                .Where(column => selectionTable.IsColumnSelected(column.StructureKey));
        }

        private bool IsDataEmbedded(IData data)
        {
            return data is EmbeddedData;
        }

        public bool CanExecute()
        {
            return _canExecute;
        }

        public void Dispose()
        {
            _subscription.Dispose();
        }
    }
}
