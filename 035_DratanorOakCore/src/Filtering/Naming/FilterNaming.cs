/*
 * Builds the short label shown for a filter on a page object. Resolve finds the page object's
 * result through the result inspector, then picks a rule by filter type and result type. Table
 * results turn dimension keys into A1-style column letters and row numbers. Gantt results use
 * fixed column labels, activity indices or swimlane positions. Modifier and tag filters use
 * looked-up names. Positions are sorted, grouped into runs and written as single names or
 * first-last ranges, and BuildFilterName joins them under a prefix; combinations without a rule
 * keep the filter's own Name.
 */
using Dratanor.Data.Helpers;
using Dratanor.Foundation;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Filtering.Filters;
using Dratanor.Oak.Core.Gantt;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.StructureProcesses;
using Dratanor.Oak.Core.Services;
using Dratanor.Oak.Core.Tables;
using System.Collections.Immutable;

namespace Dratanor.Oak.Core.Filtering.Naming;

public sealed class FilterNaming : IFilterNaming
{
	private readonly IModifierNameResolver _modifierNameResolverService;
	private readonly IResultInspector _resultInspector;

	public FilterNaming(IResultInspector resultInspector, IModifierNameResolver modifierNameResolverService)
	{
		_resultInspector = resultInspector;
		_modifierNameResolverService = modifierNameResolverService;
	}

	/// <summary>
	/// Up to three names follow the prefix, separated by ", "; four or more show only the first two
	/// and then "...". For example, "Column " with ["A-C", "E", "G", "K"] gives "Column A-C, E,
	/// ...", and an empty array gives the prefix alone, such as "Row ".
	/// </summary>
	private static string BuildFilterName(string prepend, string[] names)
		=> names switch
		{
		  [] => prepend,
		  [var n] => prepend + n,
		  [var n1, var n2] => prepend + n1 + ", " + n2,
		  [var n1, var n2, var n3] => $"{prepend}{n1}, {n2}, {n3}",
		  [var n1, var n2, ..] => $"{prepend}{n1}, {n2}, ...",
		};

	/// <summary>
	/// Returns null when either the column key or the row key is absent from the given dimensions;
	/// the specific-cells GetName drops those nulls, so such cells vanish from the label.
	/// </summary>
	private static Cell? GetCellIndices(CellStructureKey cellStructureKey, ImmutableArray<StructureDimensionResult> columns, ImmutableArray<StructureDimensionResult> rows)
	{
		var columnIndex = GetColumnIndex(columns, cellStructureKey);
		if (!columnIndex.HasValue)
		{
			return null;
		}

		var rowIndex = GetRowIndex(rows, cellStructureKey);
		if (!rowIndex.HasValue)
		{
			return null;
		}

		return new Cell(columnIndex.Value, rowIndex.Value);
	}

	private static int? GetColumnIndex(ImmutableArray<StructureDimensionResult> columns, CellStructureKey cellStructureKey)
		=> columns.FirstOrDefault(c => c.StructureKey == cellStructureKey.ColumnKey)?.Index;

	/// <summary>
	/// Shifts the zero-based index to the one-based value the A1 helper takes, so index 0 names the
	/// first column.
	/// </summary>
	private static string GetColumnName(int zIndex)
		=> ExcelHelper.GetA1StyleColumnName(zIndex + 1);

	private static int? GetRowIndex(ImmutableArray<StructureDimensionResult> rows, CellStructureKey cellStructureKey)
		=> rows.FirstOrDefault(c => c.StructureKey == cellStructureKey.RowKey)?.Index;

	private static string GetRowName(int zIndex)
		=> ExcelHelper.GetA1StyleRowName(zIndex + 1);

	/// <summary>
	/// Only a filter with exactly one dimension key can get a fixed Gantt label. The arms ignore
	/// the switched value and compare the first key with each known Gantt column key. Several keys,
	/// or an unknown key, fall back to filter.Name.
	/// </summary>
	private static string ResolveColumnsFilter(ColumnsFilter filter)
		=> filter.DimensionKeys.Count == 1 ? filter.DimensionKeys.First() switch
		{
		   _ when filter.DimensionKeys.First() == GanttColumn.DescriptionColumnKey => "Activity column",
		   _ when filter.DimensionKeys.First() == GanttColumn.PlotColumnKey => "Timeline column",
		   _ when filter.DimensionKeys.First() == GanttColumn.ResponsibleColumnKey => "Responsible column",
		   _ when filter.DimensionKeys.First() == GanttColumn.CommentColumnKey => "Comment column",
		   _ => filter.Name
		} : filter.Name;

	/// <summary>
	/// Each key becomes its global activity index in the Gantt structure before the runs are named.
	/// If GroupIndices yields one group at Position 2 with Count 3, the label is "Row 3-5".
	/// </summary>
	private static string ResolveRowsFilter(RowsFilter filter, GanttObjectResult ganttObjectResult)
	{
		return filter.DimensionKeys
			.Select(ganttObjectResult.GanttObject.Structure.GetGlobalActivityIndex)
			.GroupIndices().Scan("", (_, g) => g.Count == 1 ? GetRowName(g.Position) : GetRowName(g.Position) + "-" + GetRowName(g.Position + g.Count - 1))
			.Pipe(names => BuildFilterName("Row ", [.. names]));
	}

	/// <summary>
	/// Keys not found among the given columns are skipped. Indices are sorted before grouping so
	/// that adjacent columns can merge; a group at Position 0 with Count 3 names positions 0 and 2,
	/// giving "A-C".
	/// </summary>
	public static string GetName(ColumnsFilter filter, ImmutableArray<StructureDimensionResult> columns)
		=> columns.Where(c => filter.DimensionKeys.Contains(c.StructureKey)).Select(c => c.Index).OrderBy(i => i).GroupIndices()
		 .Scan("", (_, g) => g.Count == 1 ? GetColumnName(g.Position) : GetColumnName(g.Position) + "-" + GetColumnName(g.Position + g.Count - 1))
		 .Pipe(names => BuildFilterName("Column ", [.. names]));

	public static string GetName(GanttSwimlanesFilter filter, IPageObjectResult pageObjectResult)
	{
		if (pageObjectResult is not GanttObjectResult ganttObjectResult)
		{
			return filter.Name;
		}

		var swimlanes = ganttObjectResult.GanttObject.Structure.Swimlanes;

		// A swimlane's position is its index in the structure's swimlane list, named as a row
		// number, so the first swimlane reads "Swimlane 1".
		return swimlanes
			.Where(s => filter.SwimlaneKeys.Contains(s.Key)).Select(s => swimlanes.IndexOf(s)).OrderBy(i => i).GroupIndices()
			.Scan("", (_, g) => g.Count == 1 ? GetRowName(g.Position) : GetRowName(g.Position) + "-" + GetRowName(g.Position + g.Count - 1))
			.Pipe(names => BuildFilterName("Swimlane ", [.. names]));
	}

	public static string GetName(RowsFilter filter, ImmutableArray<StructureDimensionResult> rows)
		=> rows.Where(c => filter.DimensionKeys.Contains(c.StructureKey)).Select(c => c.Index).OrderBy(i => i).GroupIndices()
			.Scan("", (_, g) => g.Count == 1 ? GetRowName(g.Position) : GetRowName(g.Position) + "-" + GetRowName(g.Position + g.Count - 1))
			.Pipe(names => BuildFilterName("Row ", [.. names]));

	/// <summary>
	/// Each resolvable cell is named by its column letters plus its row number, so column index 1
	/// and row index 4 give "B5". Cells are ordered by column, then by row, and are never merged
	/// into ranges.
	/// </summary>
	public static string GetName(SpecificCellsFilter filter, ImmutableArray<StructureDimensionResult> columns, ImmutableArray<StructureDimensionResult> rows)
		=> filter.CellKeys
		  .Select(cell => GetCellIndices(cell, columns, rows))
		  .ExceptNulls().OrderBy(cell => cell.ColumnIndex).ThenBy(cell => cell.RowIndex)
		  .Select(cell => GetColumnName(cell.ColumnIndex) + GetRowName(cell.RowIndex))
		  .Pipe(names => BuildFilterName("Cell ", [.. names]));

	/// <summary>
	/// Returns the tag's Name only when the page object is modifiable and its tag collection has a
	/// value for the key. Every other outcome gives "Unknown".
	/// </summary>
	public static string GetName(TagFilter tagFilter, IPageObjectResult pageObjectResult)
	{
		if (pageObjectResult.PageObject is IModifiablePageObject modifiablePageObject)
		{
			return modifiablePageObject.TagCollection.GetTag(tagFilter.TagKey) switch
			{
				{ HasValue: true } t => t.Value.Name,
				_ => "Unknown"
			};
		}

		return "Unknown";
	}

	/// <summary>
	/// Modifier, tag and swimlane filters are resolved for any result type. Column and row filters
	/// need a table or Gantt result, and cell filters need a table. Everything else keeps
	/// filter.Name.
	/// </summary>
	public string Resolve(PageObjectKey pageObjectKey, IFilter filter)
	{
		var pageObjectResult = _resultInspector.FindPageObjectResult(pageObjectKey);

		// A key with no page object result yields an empty string, not the filter's name.
		return pageObjectResult is not null ? filter switch
		{
			ModifierFilter f => _modifierNameResolverService.ResolveName(f.ModifierKey),
			ColumnsFilter f => pageObjectResult switch
			{
				TableObjectResult tableObjectResult => GetName(f, tableObjectResult.Structure.AllColumns),
				GanttObjectResult ganttObjectResult => ResolveColumnsFilter(f),
				_ => filter.Name
			},
			RowsFilter f => pageObjectResult switch
			{
				TableObjectResult tableObjectResult => GetName(f, tableObjectResult.Structure.AllRows),
				GanttObjectResult ganttObjectResult => ResolveRowsFilter(f, ganttObjectResult),
				_ => filter.Name
			},
			SpecificCellsFilter f => pageObjectResult switch
			{
				TableObjectResult tableObjectResult => GetName(f, tableObjectResult.Structure.AllColumns, tableObjectResult.Structure.AllRows),
				_ => filter.Name
			},
			TagFilter tagFilter => GetName(tagFilter, pageObjectResult),
			GanttSwimlanesFilter f => GetName(f, pageObjectResult),
			_ => filter.Name
		} : string.Empty;
	}

	private class Cell
	{
		public Cell(int columnIndex, int rowIndex)
		{
			ColumnIndex = columnIndex;
			RowIndex = rowIndex;
		}

		public int ColumnIndex { get; }

		public int RowIndex { get; }
	}
}
