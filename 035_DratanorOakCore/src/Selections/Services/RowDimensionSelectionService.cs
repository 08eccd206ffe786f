/*
 * Tracks the current cell selection table of one table page object from a selection pipeline and
 * reports which rows are selected, either as row results or as row positions. The constructor
 * subscribes, then handles the pipeline's last result, so state is filled from the start. Each
 * later result replaces the table, or clears it when the object is absent. With no table, every
 * query returns an empty array.
 */
using System;
using System.Collections.Immutable;
using Dratanor.Foundation;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.Selection;

namespace Dratanor.Oak.Core.Selections.Services
{
	public class RowDimensionSelectionService : IResultHandler<PageSelectionResult>, IDimensionSelectionService
	{
		private readonly PageObjectKey _pageObjectKey;
		private readonly ISelectionPipeline _selectionPipeline;
		private Maybe<CellSelectionTable> _currentTable;

		public RowDimensionSelectionService(PageObjectKey pageObjectKey, ISelectionPipeline selectionPipeline)
		{
			_selectionPipeline = selectionPipeline;
			_pageObjectKey=pageObjectKey;

			_selectionPipeline.Subscribe(this);
			Handle(_selectionPipeline.LastResult);
		}

		/// <summary>
		/// Count builds the whole selected-row array on each call just to measure its length.
		/// </summary>
		public int Count => GetSelected().Length;

		public void Dispose()
		{
			_selectionPipeline.Unsubscribe(this);
		}

		public ImmutableArray<int> GetSelectedIndices()
		{
			if (!_currentTable.HasValue)
				return ImmutableArray<int>.Empty;

			var builder=ImmutableArray.CreateBuilder<int>();
			// Positions are zero-based indices into the structure's Rows, bounded by RowCount, so
			// RowCount must not exceed the number of Rows entries. Example: with rows A, B, C and
			// only B and C selected, the result is [1, 2].
			var dimCount=_currentTable.Value.CellTableResult.RowCount;
			for (var i=0; i<dimCount; i++)
			{
				var key=_currentTable.Value.CellTableResult.Structure.Rows[i];
				if (_currentTable.Value.IsRowSelected(key.StructureKey))
					builder.Add(i);
			}

			return builder.ToImmutable();
		}

		public ImmutableArray<Processes.StructureProcesses.StructureDimensionResult> GetSelected()
		{
			if (!_currentTable.HasValue)
				return ImmutableArray<Processes.StructureProcesses.StructureDimensionResult>.Empty;

			var builder=ImmutableArray.CreateBuilder<Processes.StructureProcesses.StructureDimensionResult>();
			var dims=_currentTable.Value.CellTableResult.Structure.Rows;
			// Rows come back in structure order, using the same selection test as
			// GetSelectedIndices.
			foreach(var dim in dims)
			{
				if (_currentTable.Value.IsRowSelected(dim.StructureKey))
					builder.Add(dim);
			}

			return builder.ToImmutable();
		}

		public void Handle(PageSelectionResult result)
		{
			Maybe<TableObjectSelectionResult> data=result.FindPageObjectResult<TableObjectSelectionResult>(_pageObjectKey);
			if (data.HasValue)
			{
				_currentTable=data.Value.SelectionTable;
				return;
			}

			// A result without this page object, or without a table result for it, clears the
			// table.
			_currentTable=Maybe<CellSelectionTable>.Empty;
		}
	}
}
