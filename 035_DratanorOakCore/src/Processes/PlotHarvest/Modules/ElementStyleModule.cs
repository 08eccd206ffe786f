/*
 * Builds per-series chart style objects by reading resolved property values at annotation nodes
 * under a plot series syntax path. Each builder finds a child graphics annotation, such as series
 * graphics, marker, radar fill, Gantt graphics or dumbbell connector, and asks the resolver for
 * fill, pattern, border, line, z-order and size values there, then packs them into a style record.
 * CreateElementStyle picks the area, line, funnel, dumbbell or bar builder by plot kind, while the
 * radar, pie and Gantt builders are called directly. Marker sizes pass through a shared step that
 * fills an automatic width or height from the other dimension or from a default size, width first.
 * Several builders return null when their graphics annotation is missing, but radar and pie use
 * First and throw instead.
 */
using System;
using System.Linq;
using Grunt.Chromatics;
using Dratanor.Elements.Primitives;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.PlotRendering;
using Dratanor.Oak.Core.PlotRendering.ChartElementStyles;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Converters;
using Dratanor.Oak.Core.SyntaxStructure.Properties;
using Dratanor.Oak.Core.SyntaxStructure.Values;

namespace Dratanor.Oak.Core.Processes.PlotHarvest.Modules;

/// <summary>
/// Module that creates chart element styles from syntax property resolvers.
/// </summary>
public static class ElementStyleModule
{
	/// <summary>
	/// Reads marker kind, fill and size from the given marker node. With no node it returns kind
	/// None, a transparent fill and a zero size, and the size defaulting below is skipped entirely.
	/// </summary>
	public static (MarkerKind Kind, Color Fill, uint Width, uint Height) ResolveMarkerStyle(
		ISyntaxPropertyResolver properties,
		ISyntaxNodePath? markerPath)
	{
		if (markerPath == null)
			return (MarkerKind.None, Colors.Transparent, 0, 0);

		var markerKind = properties.ResolveValue<MarkerKind, MarkerKindProperty>(markerPath);
		var fill = properties.ResolveValue<Color, FillProperty>(markerPath);
		var width = properties.ResolveValue<ModableLength, WidthProperty>(markerPath);
		var height = properties.ResolveValue<ModableLength, HeightProperty>(markerPath);

		// The default marker edge is twice the graphical unit size for markers; it is used only
		// when both width and height resolve as Automatic.
		var markerWidthHeight = 2 * SizeCalculation.CalculateGraphicalUnitSize(GraphicsKind.Marker);

		// Order matters: width is settled first, and height then sees the already-adjusted width.
		// Example: width Automatic and height Absolute(5) gives width 5; width Absolute(4) and
		// height Automatic gives height 4; both Automatic gives both equal to markerWidthHeight.
		width = MarkerSizeAdjustMode(width, height, markerWidthHeight);
		height = MarkerSizeAdjustMode(height, width, markerWidthHeight);

		// The uint casts drop any fractional part, so a length of 6.7 becomes 6.
		return (markerKind, fill, (uint)width.Length, (uint)height.Length);
	}

	/// <summary>
	/// Area styles need the series graphics annotation as a direct child of the series path; the
	/// marker annotation is optional.
	/// </summary>
	public static AreaPlotElementStyle CreateAreaPlotElementStyle(
		ISyntaxPropertyResolver properties,
		ChartDirection chartDirection,
		ISyntaxNodePath plotSeriesPath)
	{
		var plotSeriesGraphicsBlock = plotSeriesPath.GetDirectDescendents<PlotSeriesGraphicsAnnotation>().FirstOrDefault();
		if (plotSeriesGraphicsBlock == null) return null;

		// Z-order and line fill come from the series graphics node, not from the series path
		// itself.
		var zOrder = properties.ResolveValue<int, ZOrderProperty>(plotSeriesGraphicsBlock);

		var lineFill = properties.ResolveValue<Color, FillProperty>(plotSeriesGraphicsBlock);

		var plotSeriesMarkerBlock = plotSeriesPath.GetDirectDescendents<PlotMarkerGraphicsAnnotation>().FirstOrDefault();

		MarkerKind markerKind;
		Color markerFill;
		ModableLength markerWidth, markerHeight;
		if (plotSeriesMarkerBlock != null)
		{
			markerKind = properties.ResolveValue<MarkerKind, MarkerKindProperty>(plotSeriesMarkerBlock);
			markerFill = properties.ResolveValue<Color, FillProperty>(plotSeriesMarkerBlock);
			markerWidth = properties.ResolveValue<ModableLength, WidthProperty>(plotSeriesMarkerBlock);
			markerHeight = properties.ResolveValue<ModableLength, HeightProperty>(plotSeriesMarkerBlock);
		}
		else
		{
			markerKind = MarkerKind.None;
			markerFill = Colors.Transparent;
			// Zero sizes are Absolute rather than Automatic, so the adjustment below keeps them at
			// zero instead of applying the default marker size.
			markerWidth = ModableLength.Absolute(0);
			markerHeight = ModableLength.Absolute(0);
		}

		var markerWidthHeight = 2 * SizeCalculation.CalculateGraphicalUnitSize(GraphicsKind.Marker);
		markerWidth = MarkerSizeAdjustMode(markerWidth, markerHeight, markerWidthHeight);
		markerHeight = MarkerSizeAdjustMode(markerHeight, markerWidth, markerWidthHeight);

		return new AreaPlotElementStyle(
			lineFill,
			markerFill,
			(uint)markerWidth.Length,
			(uint)markerHeight.Length,
			markerKind,
			zOrder);
	}

	/// <summary>
	/// Bar-like styles combine fill and pattern into one brush and take the bar size from whichever
	/// dimension runs along the chart direction.
	/// </summary>
	public static BarPlotElementStyle CreateBarPlotElementStyle(
		ISyntaxPropertyResolver properties,
		ChartDirection chartDirection,
		ISyntaxNodePath plotSeriesPath)
	{
		var plotSeriesGraphicsBlock = plotSeriesPath.GetDirectDescendents<PlotSeriesGraphicsAnnotation>().FirstOrDefault();
		if (plotSeriesGraphicsBlock == null) return null;

		var zOrder = properties.ResolveValue<int, ZOrderProperty>(plotSeriesGraphicsBlock);
		var fill = properties.ResolveValue<Color, FillProperty>(plotSeriesGraphicsBlock);
		var pattern = properties.ResolveValue<IPattern, PatternProperty>(plotSeriesGraphicsBlock);
		var borderColor = properties.ResolveValue<Color, BorderColorProperty>(plotSeriesGraphicsBlock);
		var borderThickness = properties.ResolveValue<double, BorderThicknessProperty>(plotSeriesGraphicsBlock);

		// A direction other than Vertical or Horizontal makes ResolveLength throw
		// NotSupportedException, which propagates out of this builder.
		var barLength = ResolveLength(properties, chartDirection, plotSeriesGraphicsBlock);

		// The pattern is applied over the resolved fill colour to produce the bar brush.
		var brush = PatternConverter.CreateBrush(pattern, fill);

		return new BarPlotElementStyle(
			Size: barLength,
			Fill: brush,
			BorderColor: borderColor,
			BorderThickness: borderThickness,
			ZOrder: zOrder);
	}

	/// <summary>
	/// Creates a chart element style from the syntax property resolver.
	/// </summary>
	/// <param name="properties">The property resolver.</param>
	/// <param name="chartDirection">The chart direction.</param>
	/// <param name="plotKind">The plot kind.</param>
	/// <param name="plotSeriesPath">The plot series syntax node path.</param>
	/// <returns>The chart element style.</returns>
	/// <exception cref="NotSupportedException">Thrown when the plot kind is not supported.</exception>
	public static IChartElementStyle CreateElementStyle(
		ISyntaxPropertyResolver properties,
		ChartDirection chartDirection,
		PlotKind plotKind,
		ISyntaxNodePath plotSeriesPath)
	{
		// Stacked 100 area shares the area builder and ten bar-like kinds share the bar builder;
		// any other kind, including radar and pie, throws. The chosen builder may return null when
		// the series lacks its graphics annotation, so callers can receive null here.
		switch (plotKind)
		{
			case PlotKind.Stacked100AreaPlot:
			case PlotKind.AreaPlot:
				return CreateAreaPlotElementStyle(properties, chartDirection, plotSeriesPath);
			case PlotKind.LinePlot:
				return CreateLinePlotElementStyle(properties, plotSeriesPath);
			case PlotKind.FunnelPlot:
				// Funnel and dumbbell builders take no chart direction.
				return CreateFunnelPlotElementStyle(properties, plotSeriesPath);
			case PlotKind.Dumbbell:
				return CreateDumbbellPlotElementStyle(properties, plotSeriesPath);
			case PlotKind.Bar:
			case PlotKind.StackedColumn:
			case PlotKind.Stacked100Column:
			case PlotKind.Stacked100Bar:
			case PlotKind.Waterfall:
			case PlotKind.ClusteredColumn:
			case PlotKind.ClusteredBar:
			case PlotKind.Mekko:
			case PlotKind.Mekko100:
			case PlotKind.WaterfallFlex:
				return CreateBarPlotElementStyle(properties, chartDirection, plotSeriesPath);
			default:
				throw new NotSupportedException($"{plotKind.GetType().Name} is not supported.");
		}
	}

	/// <summary>
	/// Funnel styles carry only fill and z-order, both read from the series graphics annotation.
	/// </summary>
	public static FunnelPlotElementStyle? CreateFunnelPlotElementStyle(
		ISyntaxPropertyResolver properties,
		ISyntaxNodePath plotSeriesPath)
	{
		var graphicsPath = plotSeriesPath.GetDirectDescendents<PlotSeriesGraphicsAnnotation>().FirstOrDefault();
		if (graphicsPath == null) return null!;

		var zOrder = properties.ResolveValue<int, ZOrderProperty>(graphicsPath);
		var fill = properties.ResolveValue<Color, FillProperty>(graphicsPath);
		return new FunnelPlotElementStyle(fill, zOrder);
	}

	/// <summary>
	/// Creates a Gantt plot bracket shade style from the syntax property resolver.
	/// </summary>
	/// <param name="properties">The property resolver.</param>
	/// <param name="nodePath">The plot series syntax node path.</param>
	/// <param name="plotConfiguration">The plot configuration (used for ImprovedGanttBracketShadeZOrder).</param>
	/// <returns>The Gantt plot bracket shade style.</returns>
	public static GanttPlotBracketShadeStyle CreateGanttPlotBracketShadeStyle(
		ISyntaxPropertyResolver properties,
		ISyntaxNodePath nodePath,
		PlotConfiguration plotConfiguration)
	{
		// Fill and pattern are read from the given node itself, with no search for a child
		// annotation.
		var fill = properties.ResolveValue<Color, FillProperty>(nodePath);
		var pattern = properties.ResolveValue<IPattern, PatternProperty>(nodePath);
		// A transparent hatch background lets the shade show what lies beneath between pattern
		// lines.
		var brush = PatternConverter.CreateBrush(pattern, fill, hatchBackground: Colors.Transparent);

		// Z-order comes from the configuration flag rather than from a resolved property: 1 when
		// the flag is set, otherwise 0.
		return new GanttPlotBracketShadeStyle(
			fillBrush: brush,
			zOrder: plotConfiguration.ImprovedGanttBracketShadeZOrder ? 1 : 0);
	}

	/// <summary>
	/// Creates a Gantt plot bracket style from the syntax property resolver.
	/// </summary>
	/// <param name="properties">The property resolver.</param>
	/// <param name="nodePath">The plot series syntax node path.</param>
	/// <returns>The Gantt plot bracket style, or null if no Gantt annotation found.</returns>
	public static GanttPlotBracketStyle? CreateGanttPlotBracketStyle(
		ISyntaxPropertyResolver properties,
		ISyntaxNodePath nodePath)
	{
		// The Gantt graphics annotation must be a direct child; the text flow label is looked up
		// with a descendant search.
		var ganttGraphicsPath = nodePath.GetDirectDescendents<GanttGraphicsAnnotation>().FirstOrDefault();
		if (ganttGraphicsPath == null) return null;

		var labelPath = nodePath.GetDescendents<TextFlowSyntaxAnnotation>().FirstOrDefault();

		var zOrder = properties.ResolveValue<int, ZOrderProperty>(ganttGraphicsPath);
		var fill = properties.ResolveValue<Color, FillProperty>(ganttGraphicsPath);
		// Brackets always get a solid brush; no pattern is resolved.
		var fillBrush = new SolidColorBrush(fill);
		// Font size is read at the label node when one exists, otherwise at the node passed in.
		var fontSize = properties.ResolveValue<double, FontSizeProperty>(labelPath ?? nodePath);

		return new GanttPlotBracketStyle(
			fillBrush: fillBrush,
			zOrder: zOrder,
			labelFontSize: fontSize);
	}

	/// <summary>
	/// Creates a Gantt plot milestone style from the syntax property resolver.
	/// </summary>
	/// <param name="properties">The property resolver.</param>
	/// <param name="plotSeriesPath">The plot series syntax node path.</param>
	/// <returns>The Gantt plot milestone style, or null if no Gantt annotation found.</returns>
	public static GanttPlotMilestoneStyle? CreateGanttPlotMilestoneStyle(
		ISyntaxPropertyResolver properties,
		ISyntaxNodePath plotSeriesPath)
	{
		// Fill, pattern, border and z-order come from the Gantt graphics node, while marker kind
		// and line thickness are read at the series path itself.
		var ganttGraphicsPath = plotSeriesPath.GetDirectDescendents<GanttGraphicsAnnotation>().FirstOrDefault();
		if (ganttGraphicsPath == null) return null;

		var labelPath = plotSeriesPath.GetDescendents<TextFlowSyntaxAnnotation>().FirstOrDefault();

		var zOrder = properties.ResolveValue<int, ZOrderProperty>(ganttGraphicsPath);
		var fill = properties.ResolveValue<Color, FillProperty>(ganttGraphicsPath);
		var pattern = properties.ResolveValue<IPattern, PatternProperty>(ganttGraphicsPath);
		var borderColor = properties.ResolveValue<Color, BorderColorProperty>(ganttGraphicsPath);
		var borderThickness = properties.ResolveValue<double, BorderThicknessProperty>(ganttGraphicsPath);
		var markerKind = properties.ResolveValue<MarkerKind, MarkerKindProperty>(plotSeriesPath);
		var lineThickness = properties.ResolveValue<double, LineThicknessProperty>(plotSeriesPath);
		var brush = PatternConverter.CreateBrush(pattern, fill);
		var fontSize = properties.ResolveValue<double, FontSizeProperty>(labelPath ?? plotSeriesPath);

		// The fill colour is reused as the label font fill, and border colour and thickness are
		// merged into one pen.
		return new GanttPlotMilestoneStyle(
			fillBrush: brush,
			borderPen: Pen.Create(borderColor, borderThickness),
			fontFill: fill,
			lineThickness: lineThickness,
			zOrder: zOrder,
			markerKind: markerKind,
			labelFontSize: fontSize);
	}

	/// <summary>
	/// Creates a Gantt plot process style from the syntax property resolver.
	/// </summary>
	/// <param name="properties">The property resolver.</param>
	/// <param name="plotSeriesPath">The plot series syntax node path.</param>
	/// <returns>The Gantt plot process style, or null if no Gantt annotation found.</returns>
	public static GanttPlotProcessStyle? CreateGanttPlotProcessStyle(
		ISyntaxPropertyResolver properties,
		ISyntaxNodePath plotSeriesPath)
	{
		// Box styling comes from the Gantt graphics node; label alignment comes from the process
		// label annotation when present, otherwise from the series path.
		var ganttGraphicsPath = plotSeriesPath.GetDirectDescendents<GanttGraphicsAnnotation>().FirstOrDefault();
		if (ganttGraphicsPath == null) return null;

		var labelPath = plotSeriesPath.GetDescendents<GanttProcessLabelAnnotation>().FirstOrDefault();

		var zOrder = properties.ResolveValue<int, ZOrderProperty>(ganttGraphicsPath);
		var fill = properties.ResolveValue<Color, FillProperty>(ganttGraphicsPath);
		var pattern = properties.ResolveValue<IPattern, PatternProperty>(ganttGraphicsPath);
		var borderColor = properties.ResolveValue<Color, BorderColorProperty>(ganttGraphicsPath);
		var borderThickness = properties.ResolveValue<double, BorderThicknessProperty>(ganttGraphicsPath);
		var labelHA = properties.ResolveValue<HorizontalAlignment, HorizontalAlignmentProperty>(labelPath ?? plotSeriesPath);
		var labelVA = properties.ResolveValue<VerticalAlignment, VerticalAlignmentProperty>(labelPath ?? plotSeriesPath);
		// Line style and thickness are read at the series path, not at the Gantt graphics node.
		var line = properties.ResolveValue<Line, LineProperty>(plotSeriesPath);
		var lineThickness = properties.ResolveValue<double, LineThicknessProperty>(plotSeriesPath);

		var brush = PatternConverter.CreateBrush(pattern, fill);

		return new GanttPlotProcessStyle(
			fillBrush: brush,
			borderPen: Pen.Create(borderColor, borderThickness),
			line: line,
			fontFill: fill,
			lineThickness: lineThickness,
			zOrder: zOrder,
			labelHA: labelHA,
			labelVA: labelVA);
	}

	/// <summary>
	/// Unlike the area builder, this one needs both the series graphics and the marker annotations
	/// and returns null if either is missing.
	/// </summary>
	public static LinePlotElementStyle CreateLinePlotElementStyle(
		ISyntaxPropertyResolver properties,
		ISyntaxNodePath plotSeriesPath)
	{
		var plotSeriesGraphicsBlock = plotSeriesPath.GetDirectDescendents<PlotSeriesGraphicsAnnotation>().FirstOrDefault();
		if (plotSeriesGraphicsBlock == null) return null;

		// The line stroke colour is the resolved fill property of the series graphics node.
		var stroke = properties.ResolveValue<Color, FillProperty>(plotSeriesGraphicsBlock);
		var thickness = properties.ResolveValue<double, LineThicknessProperty>(plotSeriesGraphicsBlock);
		var line = properties.ResolveValue<Line, LineProperty>(plotSeriesGraphicsBlock);

		var plotSeriesMarkerBlock = plotSeriesPath.GetDirectDescendents<PlotMarkerGraphicsAnnotation>().FirstOrDefault();
		if (plotSeriesMarkerBlock == null) return null;

		var markerKind = properties.ResolveValue<MarkerKind, MarkerKindProperty>(plotSeriesMarkerBlock);
		var markerFill = properties.ResolveValue<Color, FillProperty>(plotSeriesMarkerBlock);
		var markerWidth = properties.ResolveValue<ModableLength, WidthProperty>(plotSeriesMarkerBlock);
		var markerHeight = properties.ResolveValue<ModableLength, HeightProperty>(plotSeriesMarkerBlock);

		var markerWidthHeight = 2 * SizeCalculation.CalculateGraphicalUnitSize(GraphicsKind.Marker);
		markerWidth = MarkerSizeAdjustMode(markerWidth, markerHeight, markerWidthHeight);
		markerHeight = MarkerSizeAdjustMode(markerHeight, markerWidth, markerWidthHeight);

		var isSmoothed = false;
		// Smoothing is taken from the nearest enclosing plot annotation's attribute; it counts
		// only when present and boxed as a bool, and anything else leaves it false.
		var closestPlotSeriesNode = plotSeriesPath.GetClosest<PlotSyntaxAnnotation>();
		if (closestPlotSeriesNode != null)
			if (closestPlotSeriesNode.Annotation.Attributes.TryGetValue("Attribute_Smooth_Line", out var isSmoothedValue))
				if (isSmoothedValue is bool isSmoothedValueBool)
					isSmoothed = isSmoothedValueBool;

		// Z-order is read from the series graphics block, the same node that supplies stroke and
		// thickness.
		int zOrder = properties.ResolveValue<int, ZOrderProperty>(plotSeriesGraphicsBlock);

		return new LinePlotElementStyle(
			stroke,
			thickness,
			markerKind,
			markerFill,
			(uint)markerWidth.Length,
			(uint)markerHeight.Length,
			line,
			isSmoothed,
			zOrder);
	}

	/// <summary>
	/// Radar styles require series graphics, marker and radar fill annotations; First throws
	/// InvalidOperationException when any of them is missing.
	/// </summary>
	public static RadarPlotElementStyle CreateRadarPlotElementStyle(
		this ISyntaxPropertyResolver properties,
		ISyntaxNodePath plotSeriesPath)
	{
		var plotSeriesGraphicsBlock = plotSeriesPath.GetDirectDescendents<PlotSeriesGraphicsAnnotation>().First();

		var stroke = properties.ResolveValue<Color, FillProperty>(plotSeriesGraphicsBlock);
		var thickness = properties.ResolveValue<double, LineThicknessProperty>(plotSeriesGraphicsBlock);
		var line = properties.ResolveValue<Line, LineProperty>(plotSeriesGraphicsBlock);

		var plotSeriesMarkerBlock = plotSeriesPath.GetDirectDescendents<PlotMarkerGraphicsAnnotation>().First();

		var markerKind = properties.ResolveValue<MarkerKind, MarkerKindProperty>(plotSeriesMarkerBlock);
		var markerFill = properties.ResolveValue<Color, FillProperty>(plotSeriesMarkerBlock);
		var markerWidth = properties.ResolveValue<ModableLength, WidthProperty>(plotSeriesMarkerBlock);
		var markerHeight = properties.ResolveValue<ModableLength, HeightProperty>(plotSeriesMarkerBlock);

		var markerWidthHeight = 2 * SizeCalculation.CalculateGraphicalUnitSize(GraphicsKind.Marker);
		markerWidth = MarkerSizeAdjustMode(markerWidth, markerHeight, markerWidthHeight);
		markerHeight = MarkerSizeAdjustMode(markerHeight, markerWidth, markerWidthHeight);

		// The enclosed area fill comes from its own radar fill annotation, separate from the
		// stroke colour.
		var plotSeriesRadarFillBlock = plotSeriesPath.GetDirectDescendents<RadarFillGraphicsAnnotation>().First();

		var fill = properties.ResolveValue<Color, FillProperty>(plotSeriesRadarFillBlock);
		int zOrder = properties.ResolveValue<int, ZOrderProperty>(plotSeriesGraphicsBlock);

		// The smoothing flag is always passed as false for radar series.
		return new RadarPlotElementStyle(
			stroke,
			thickness,
			markerKind,
			markerFill,
			(uint)markerWidth.Length,
			(uint)markerHeight.Length,
			line,
			false,
			fill,
			zOrder);
	}

	/// <summary>
	/// Pie slice styles read fill, border and z-order from the series graphics annotation, which
	/// must exist because First throws otherwise.
	/// </summary>
	public static PiePlotElementStyle CreatePiePlotElementStyle(
		this ISyntaxPropertyResolver properties,
		ChartDirection chartDirection,
		ISyntaxNodePath plotSeriesPath)
	{
		var plotSeriesGraphicsBlock = plotSeriesPath.GetDirectDescendents<PlotSeriesGraphicsAnnotation>().First();

		var zOrder = properties.ResolveValue<int, ZOrderProperty>(plotSeriesGraphicsBlock);
		var fill = properties.ResolveValue<Color, FillProperty>(plotSeriesGraphicsBlock);
		var borderColor = properties.ResolveValue<Color, BorderColorProperty>(plotSeriesGraphicsBlock);
		var borderThickness = properties.ResolveValue<double, BorderThicknessProperty>(plotSeriesGraphicsBlock);

		// Width is read at the series path and used only as a relative offset from the centre.
		// Example: Relative 0.1 gives 0.1, while Absolute 5 or Automatic gives 0.0.
		var width = properties.ResolveValue<ModableLength, WidthProperty>(plotSeriesPath);
		var relativeDistanceFromCenter = 0.0;
		if (width.State == ModableLengthState.Relative)
			relativeDistanceFromCenter = width.Length;

		return new PiePlotElementStyle(
			fill,
			borderColor,
			borderThickness,
			relativeDistanceFromCenter,
			ZOrder: zOrder);
	}

	/// <summary>
	/// The connector is searched under the nearest enclosing plot annotation rather than under the
	/// series itself. Without it, the connector is black with thickness 1.0, a Line(1.0f) style and
	/// z-order 0.
	/// </summary>
	private static DumbbellPlotElementStyle CreateDumbbellPlotElementStyle(
		ISyntaxPropertyResolver properties,
		ISyntaxNodePath plotSeriesPath)
	{
		var connectorPath = plotSeriesPath.GetClosest<PlotSyntaxAnnotation>()?.GetDescendents<DumbbellConnectorAnnotation>().FirstOrDefault();
		var stroke = connectorPath != null ? properties.ResolveValue<Color, FillProperty>(connectorPath) : Color.FromRgb(0, 0, 0);
		var thickness = connectorPath != null ? properties.ResolveValue<double, LineThicknessProperty>(connectorPath) : 1.0;
		var line = connectorPath != null ? properties.ResolveValue<Line, LineProperty>(connectorPath) : new Line(1.0f);

		// Without a marker annotation, the ends default to kind None, black and Absolute 1.0
		// sizes. Because those sizes are Absolute, the adjustment keeps 1 by 1 rather than the
		// default marker size.
		var lineEnd = plotSeriesPath.GetDirectDescendents<PlotMarkerGraphicsAnnotation>().FirstOrDefault();
		var markerKind = lineEnd != null ? properties.ResolveValue<MarkerKind, MarkerKindProperty>(lineEnd) : MarkerKind.None;
		var markerFill = lineEnd != null ? properties.ResolveValue<Color, FillProperty>(lineEnd) : Color.FromRgb(0, 0, 0);
		var markerWidth = lineEnd != null ? properties.ResolveValue<ModableLength, WidthProperty>(lineEnd) : ModableLength.Absolute(1.0);
		var markerHeight = lineEnd != null ? properties.ResolveValue<ModableLength, HeightProperty>(lineEnd) : ModableLength.Absolute(1.0);

		var markerWidthHeight = 2 * SizeCalculation.CalculateGraphicalUnitSize(GraphicsKind.Marker);
		markerWidth = MarkerSizeAdjustMode(markerWidth, markerHeight, markerWidthHeight);
		markerHeight = MarkerSizeAdjustMode(markerHeight, markerWidth, markerWidthHeight);

		// Z-order follows the connector node, or 0 when there is none.
		var zOrder = connectorPath != null ? properties.ResolveValue<int, ZOrderProperty>(connectorPath) : 0;

		return new DumbbellPlotElementStyle(
			stroke,
			thickness,
			line,
			markerKind,
			markerFill,
			(uint)markerWidth.Length,
			(uint)markerHeight.Length,
			zOrder);
	}

	/// <summary>
	/// Settles one marker dimension a given the other dimension b and the default edge length
	/// unitSize. Callers adjust width first and then height against the adjusted width.
	/// </summary>
	private static ModableLength MarkerSizeAdjustMode(ModableLength a, ModableLength b, double unitSize)
	{
		// Automatic counts as "not set". Any other state is kept exactly as resolved.
		if (a.State == ModableLengthState.Automatic)
		{
			if (b.State == ModableLengthState.Automatic)
				return ModableLength.Absolute(unitSize);
			// b is returned as resolved, whatever its state, so a Relative height also becomes the
			// width.
			return b;
		}
		return a;
	}

	/// <summary>
	/// Picks the bar size along the value axis: height for vertical charts and width for horizontal
	/// charts, both resolved at the given node.
	/// </summary>
	private static ModableLength ResolveLength(
		ISyntaxPropertyResolver properties,
		ChartDirection chartDirection,
		ISyntaxNodePath nodePath)
	{
		if (chartDirection == ChartDirection.Vertical)
			return properties.ResolveValue<ModableLength, HeightProperty>(nodePath);
		if (chartDirection == ChartDirection.Horizontal)
			return properties.ResolveValue<ModableLength, WidthProperty>(nodePath);
		throw new NotSupportedException($"{chartDirection} is not supported.");
	}
}
