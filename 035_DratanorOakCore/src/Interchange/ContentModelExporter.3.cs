/*
 * Converts a table object and a chart object, with an optional legend, into interchange Table and
 * Chart definitions. ExportTable first builds key maps from the snapshot's rows, columns and tags,
 * then hands them to the row, column, tag, rule, border and style exporters so their references
 * use the same keys. ExportChart writes the chart's raw data as one dense sheet and builds a
 * structure snapshot from processed data. It then exports annotations, series and a single plot,
 * followed by the legend and an optional theme font size. Both methods set the shared _resources
 * field before exporting and derive Position and Size from the optional bounds.
 */
using Dratanor.Data;
using Dratanor.Data.Infrastructure;
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.DocumentModel.Templating;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Processes.StructureProcesses;
using Dratanor.Oak.Core.Resources;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.Tables;
using static Dratanor.Oak.Core.Tables.Structure;
using Grunt.Configuration;
using Grunt.Interchange;
using Grunt.Interchange.V1.ContentModel.Definitions;
using Grunt.Chromatics;
using Point = Grunt.Interchange.V1.ContentModel.Definitions.Point;
using Size = Grunt.Interchange.V1.ContentModel.Definitions.Size;

namespace Dratanor.Oak.Core.Interchange;

/// <summary>
/// Exports V1 domain models to V2 content model format.
/// </summary>
public sealed partial class ContentModelExporter
{
	/// <summary>
	/// Exports a table object to V2 format.
	/// </summary>
	public Table ExportTable(
		Dratanor.Oak.Core.DocumentModel.TableObject tableObject,
		Snapshot structure,
		Rectangle? bounds = null,
		ResourceCollection resources = null,
		DataConnection dataConnection = null)
	{
		// Overwritten on every export call, so helpers called later in this method see this call's
		// collection, including null when none is passed.
		_resources = resources;
		var rows = structure.AllRows;
		var columns = structure.AllColumns;

		var tags = tableObject.TagCollection;
		// All key maps are built before any definitions are exported because the exporters below
		// look up rows, columns and tags through them. The dimension maps take false for rows and
		// true for columns.
		var tagKeyMap = BuildTagKeyMap(tags);
		var rowKeyMap = BuildDimensionKeyMap(rows, false);
		var colKeyMap = BuildDimensionKeyMap(columns, true);
		// The data key maps are derived from the dimension key maps, so they must be built after
		// them.
		var rowDataKeyMap = BuildDataKeyMap(rows, rowKeyMap);
		var colDataKeyMap = BuildDataKeyMap(columns, colKeyMap);

		var rowDefs = ExportRowDefinitions(rows, rowKeyMap);
		var colDefs = ExportColumnDefinitions(columns, colKeyMap);
		var workbook = ExportWorkbook(tableObject.Data, rows, columns);

		// This context is used only by tag export. ModifierKeyToIndex starts empty, and
		// ExportRules receives the same maps as separate arguments.
		var ruleContext = new RuleExportContext
		{
			Structure = structure,
			RowKeyMap = rowKeyMap,
			ColKeyMap = colKeyMap,
			TagKeyMap = tagKeyMap,
			ModifierKeyToIndex = new Dictionary<ModifierKey, int>(),
			RowDataKeyMap = rowDataKeyMap,
			ColDataKeyMap = colDataKeyMap,
		};

		var tagDefs = ExportTags(tags, ruleContext);
		var rules = ExportRules(tableObject.Modifiers, structure, rowKeyMap, colKeyMap, tagKeyMap, rowDataKeyMap, colDataKeyMap);
		var staticBorders = ExportStaticBorders(tableObject.Style.Border, structure, rowKeyMap, colKeyMap);
		var staticStyles = ExportStaticStyles(tableObject.Style, structure, rowKeyMap, colKeyMap);

		// Empty static border and style lists are emitted as null. Position and Size are both null
		// when no bounds are given.
		return new Table
		{
			Key = tableObject.Key.Id.ToString("N"),
			Locale = tableObject.LocalizationInfo.Language,
			Rows = rowDefs,
			Columns = colDefs,
			Workbook = workbook,
			Tags = tagDefs,
			Rules = rules,
			StaticBorders = staticBorders.Count > 0 ? staticBorders : null,
			StaticStyles = staticStyles.Count > 0 ? staticStyles : null,
			Position = bounds.HasValue ? new Point(bounds.Value.X, bounds.Value.Y) : null,
			Size = bounds.HasValue ? new Size(bounds.Value.Width, bounds.Value.Height) : null,
			DataConnection = dataConnection,
		};
	}

	/// <summary>
	/// Exports a chart object to V2 format.
	/// </summary>
	public global::Grunt.Interchange.V1.ContentModel.Definitions.Chart ExportChart(
		Dratanor.Oak.Core.DocumentModel.ChartObject chartObject,
		Rectangle? bounds = null,
		ResourceCollection resources = null,
		DataConnection dataConnection = null,
		Dratanor.Oak.Core.DocumentModel.ChartLegendObject legendObject = null,
		string donutLabel = null)
	{
		_resources = resources;

		// 1. Export workbook containing only the chart's raw data rows
		global::Grunt.Interchange.V1.ContentModel.Definitions.Workbook workbook = null;
		var rawData = chartObject.Data;
		// The workbook stays null if either dimension is empty. For example, 3 columns and 0 rows
		// produce no workbook.
		if (rawData.Columns.Length > 0 && rawData.Rows.Length > 0)
		{
			// Cells are produced from the column and row counts. Each (c, r) pair is keyed by
			// column c's key and row r's key and looked up with TryGetCell.
			var cells = ExportDenseCells(
				rawData.Columns.Length,
				rawData.Rows.Length,
				(c, r) => new CellDataKey(rawData.Columns[c].Key, rawData.Rows[r].Key),
				key => rawData.TryGetCell(key));
			workbook = new global::Grunt.Interchange.V1.ContentModel.Definitions.Workbook
			{
				Sheets = [new Spreadsheet { Cells = cells }],
			};
		}

		// 2. Export plots - single property-driven plot
		var plots = new List<Plot>();
		var structure = chartObject.Structure;
		var plotDef = structure.PlotDefinition;
		// Any direction other than Column maps to Row.
		var seriesDir = structure.SeriesDirection == DimensionDirection.Column
			? global::Grunt.Interchange.V1.ContentModel.Definitions.SeriesDirection.Column
			: global::Grunt.Interchange.V1.ContentModel.Definitions.SeriesDirection.Row;

		// Create processed data once and build the structure snapshot from it
		var pipelineData = new PipelineData(rawData);
		// The snapshot is built from the processed PipelineData, while series and plot export
		// still receive rawData directly.
		var structureSnapshot = Dratanor.Oak.Core.DocumentModel.ChartStructure.Snapshot.CreateSnapshot(structure, pipelineData);

		// Export annotations before series
		var annotations = ExportChartAnnotations(plotDef, chartObject);

		// Export series groups and main series
		var (seriesGroups, mainSeries) = ExportChartSeries(structureSnapshot, plotDef, rawData);
		// A null result means the plot definition type is not handled. plots then stays empty, and
		// a warning naming the type is recorded instead.
		var plot = ExportPlot(plotDef, seriesDir, mainSeries, annotations, seriesGroups, structureSnapshot, rawData, donutLabel);
		if (plot != null)
			plots.Add(plot);
		else
			_diagnostics.Add(new ConversionDiagnostic(DiagnosticSeverity.Warning, $"Unsupported plot type '{plotDef.GetType().Name}' for V2 export", nameof(ExportChart)));

		// 3. Export legend
		var legend = ExportLegend(chartObject, legendObject);

		// 4. Theme - default label font size from the plot definition's static style
		ComponentTheme theme = null;
		// Only static-style plot definitions can supply a theme. For any other definition, theme
		// stays null.
		if (plotDef is Dratanor.Oak.Core.Chart.IStaticStylePlotDefinition staticStylePlot)
		{
			double? defaultLabelFontSize = null;
			// The first customization that targets all labels and carries an ActualFontSizeValue
			// wins. An all-labels customization with another value type is skipped, and the search
			// continues.
			foreach (var customization in staticStylePlot.Style.FontSize.Customizations)
			{
				if (customization.Target is AllLabelsCustomizationTarget)
				{
					if (customization.Value is ActualFontSizeValue actualFontSize)
					{
						defaultLabelFontSize = actualFontSize.FontSize;
						break;
					}
				}
			}
			// With no matching customization, no theme is emitted.
			if (defaultLabelFontSize.HasValue)
			{
				theme = new ComponentTheme
				{
					FontSize = defaultLabelFontSize.Value,
				};
			}
		}

		return new global::Grunt.Interchange.V1.ContentModel.Definitions.Chart
		{
			Key = chartObject.Key.Id.ToString("N"),
			Locale = chartObject.LocalizationInfo.Language,
			Position = bounds.HasValue ? new Point(bounds.Value.X, bounds.Value.Y) : null,
			Size = bounds.HasValue ? new Size(bounds.Value.Width, bounds.Value.Height) : null,
			Workbook = workbook,
			Theme = theme,
			Plots = plots,
			DataConnection = dataConnection,
			Legend = legend,
		};
	}

	/// <summary>
	/// Exports a chart legend to V2 format.
	/// </summary>
	private static ChartLegend ExportLegend(
		Dratanor.Oak.Core.DocumentModel.ChartObject chartObject,
		Dratanor.Oak.Core.DocumentModel.ChartLegendObject legendObject)
	{
		// Without a legend object, the chart is exported with no legend.
		if (legendObject == null)
			return null;

		return ExportLegendFromObject(chartObject, legendObject);
	}

	private static ChartLegendInline ExportLegendFromObject(
		Dratanor.Oak.Core.DocumentModel.ChartObject chart,
		Dratanor.Oak.Core.DocumentModel.ChartLegendObject legend)
	{
		// A default or empty immutable array yields null rather than an empty list. IDs use the
		// same "N" format as the exported keys.
		IReadOnlyList<string> hiddenSeries = legend.DeletedSeries.IsDefaultOrEmpty
			? null
			: legend.DeletedSeries.Select(s => s.Id.ToString("N")).ToList();

		// Right maps to End. Any alignment other than Center or Right yields null.
		LegendAlignment? alignment = legend.HorizontalAlignment switch
		{
			Dratanor.Elements.Primitives.HorizontalAlignment.Center => LegendAlignment.Center,
			Dratanor.Elements.Primitives.HorizontalAlignment.Right => LegendAlignment.End,
			_ => null
		};

		// Only ReversedVisual sets a sorting value; every other mode yields null.
		LegendSorting? sorting = legend.SortingMode == Dratanor.Oak.Core.DocumentModel.LegendSortingMode.ReversedVisual
			? LegendSorting.Reversed
			: null;

		// Derive V2 position by comparing chart and legend bounds
		var position = LegendPosition.Custom;
		var chartBounds = chart.Position.GetBounds();
		var legendBounds = legend.Position.GetBounds();
		// If either bounds value is missing, the position stays Custom. For example, with
		// cb.Bottom = 100 and lb.Top = 100, touching edges satisfy the first check and give
		// Bottom.
		if (chartBounds.HasValue && legendBounds.HasValue)
		{
			var cb = chartBounds.Value;
			var lb = legendBounds.Value;
			// Checks run in order Bottom, Top, Left, Right, so a legend both below and left of the
			// chart counts as Bottom. A legend overlapping the chart stays Custom.
			if (lb.Top >= cb.Bottom)
				position = LegendPosition.Bottom;
			else if (lb.Bottom <= cb.Top)
				position = LegendPosition.Top;
			else if (lb.Right <= cb.Left)
				position = LegendPosition.Left;
			else if (lb.Left >= cb.Right)
				position = LegendPosition.Right;
		}

		// Visible is always true here, because a missing legend object already returned null
		// earlier.
		return new ChartLegendInline
		{
			Visible = true,
			Position = position,
			Alignment = alignment,
			Sorting = sorting,
			HiddenSeries = hiddenSeries,
		};
	}
}
