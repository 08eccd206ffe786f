/*
 * Keeps track of which columns of one table page object are selected. It subscribes to a selection
 * pipeline and, on each result, caches the cell selection table that the result holds for its page
 * object key. The constructor subscribes first and then handles the pipeline's LastResult, so the
 * cache is filled before any new result arrives. Both query methods read only from that cache and
 * return empty arrays while no table result exists. Dispose unsubscribes, after which the cache
 * stops following the pipeline.
 */
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.Selection;
using Dratanor.Oak.Core.Processes.StructureProcesses;
using Dratanor.Foundation;
using System;
using System.Collections.Immutable;

namespace Dratanor.Oak.Core.Selections.Services
{
    public class ColumnDimensionSelectionService : Processes.IResultHandler<PageSelectionResult>, IDimensionSelectionService, IDisposable
    {
        private readonly PageObjectKey _pageObjectKey;
        private readonly ISelectionPipeline _selectionPipeline;

        /// <summary>
        /// Empty whenever the latest handled result had no TableObjectSelectionResult for
        /// _pageObjectKey.
        /// </summary>
        private Maybe<CellSelectionTable> _currentTable;

        public ColumnDimensionSelectionService(PageObjectKey pageObjectKey, ISelectionPipeline selectionPipeline)
        {
            _selectionPipeline = selectionPipeline;
            _pageObjectKey = pageObjectKey;

            _selectionPipeline.Subscribe(this);
            // Fills the cache from the result already in the pipeline instead of waiting for the
            // next one.
            Handle(_selectionPipeline.LastResult);
        }

        /// <summary>
        /// Builds the whole selected array on every read.
        /// </summary>
        public int Count => GetSelected().Length;

        public void Dispose()
        {
            _selectionPipeline.Unsubscribe(this);
        }

        /// <summary>
        /// Returns positions within Structure.Columns, for example columns A, B, C with B and C
        /// selected give [1, 2].
        /// </summary>
        public ImmutableArray<int> GetSelectedIndices()
        {
            if (!_currentTable.HasValue)
            {
                return ImmutableArray<int>.Empty;
            }

            var builder = ImmutableArray.CreateBuilder<int>();
            // The loop bound is ColumnCount, and Columns is indexed up to it, so Columns must hold
            // at least that many entries.
            var count = _currentTable.Value.CellTableResult.ColumnCount;
            for (var i = 0; i < count; i++)
            {
                StructureDimensionResult column = _currentTable.Value.CellTableResult.Structure.Columns[i];
                if (_currentTable.Value.IsColumnSelected(column.StructureKey))
                {
                    builder.Add(i);
                }
            }

            return builder.ToImmutable();
        }

        /// <summary>
        /// Keeps the order of Structure.Columns.
        /// </summary>
        public ImmutableArray<StructureDimensionResult> GetSelected()
        {
            if (!_currentTable.HasValue)
            {
                return ImmutableArray<StructureDimensionResult>.Empty;
            }

            var builder = ImmutableArray.CreateBuilder<StructureDimensionResult>();

            foreach (StructureDimensionResult column in _currentTable.Value.CellTableResult.Structure.Columns)
            {
                if (_currentTable.Value.IsColumnSelected(column.StructureKey))
                {
                    builder.Add(column);
                }
            }

            return builder.ToImmutable();
        }

        /// <summary>
        /// Replaces the cache on every result, and a missing table result clears it, so no stale
        /// selection is kept.
        /// </summary>
        public void Handle(PageSelectionResult result)
        {
            Maybe<TableObjectSelectionResult> maybeResult = result.FindPageObjectResult<TableObjectSelectionResult>(_pageObjectKey);
            if (maybeResult.HasValue)
            {
                _currentTable = maybeResult.Value.SelectionTable;
            }
            else
            {
                _currentTable = Maybe<CellSelectionTable>.Empty;
            }
        }
    }
}
