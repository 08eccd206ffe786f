/*
 * Turns a harvested gantt plot package into a GanttPlot. Build checks that the plot annotation is
 * a gantt annotation and groups the harvested nodes by column index into vectors. Each node
 * becomes a line whose processes, bars, milestones and brackets are built from annotations under
 * that node's path. Milestones and brackets sitting directly under the first plot cross annotation
 * are built separately at plot level. A date label template renders axis labels on demand from a
 * column's text flow node, and the date axis, week-start rules, axis style and font size are then
 * combined into the plot.
 */
using System.Collections.Immutable;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.PlotRendering;
using Dratanor.Oak.Core.PlotRendering.AuxiliaryShapes;
using Dratanor.Oak.Core.PlotRendering.Plots;
using Dratanor.Oak.Core.Processes.PlotHarvest.Modules;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Properties;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Dratanor.Oak.Core.Tables;
using System.Globalization;
using Dratanor.Data.Infrastructure;
using Dratanor.Data.Localization;
using Dratanor.Elements;
using Dratanor.Elements.Primitives;
using Dratanor.Foundation;
using Dratanor.Oak.Core.Elements;

namespace Dratanor.Oak.Core.Processes.PlotHarvest.Builders;

public static class GanttPlotBuilder
{
	/// <summary>
	/// Builds one row of a column. Processes come only from direct descendants of the node path,
	/// while milestones, brackets and bars are collected from descendants at any depth.
	/// </summary>
	private static GanttVectorLine BuildLine
	(
		PlotHarvesterPlotNode node,
		ISyntaxPropertyResolver properties,
		PlotConfiguration plotConfiguration,
		SyntaxTreeRenderer renderer
	)
	{
		var rowIndex = node.RowIndex;
		var activityIndentation = ResolveActivityIndentation(node, properties);
		var activityMargin = ResolveActivityMargin(node, properties);
		var points = node.NodePath
			.GetDirectDescendents<GanttProcessAnnotation>()
			.Select
			(
				path => BuildPoint(properties, path, renderer)
			)
			.ToImmutableArray();
		var milestones = node.NodePath
			.GetDescendents<GanttMilestoneAnnotation>()
			.Select
			(
				path => BuildProcessMilestone(properties, path, renderer)
			)
			.ToImmutableArray();
		var brackets = node.NodePath
			.GetDescendents<GanttBracketAnnotation>()
			.Select
			(
				path => BuildProcessBracket(properties, path, plotConfiguration, renderer)
			)
			.ToImmutableArray();
		var processBars = node.NodePath
			.GetDescendents<GanttBarAnnotation>()
			.Select
			(
				path => BuildProcessBar(properties, path, renderer)
			)
			.ToImmutableArray();
		return new(rowIndex, points, processBars, milestones, brackets, node.NodePath, activityIndentation,
			activityMargin);
	}

	/// <summary>
	/// A style is required, so this throws when the style module returns null. Only the first
	/// process label descendant is used, and the label stays null when there is none.
	/// </summary>
	private static GanttVectorPoint BuildPoint
	(
		ISyntaxPropertyResolver properties,
		SyntaxNodePath<GanttProcessAnnotation> path,
		SyntaxTreeRenderer renderer
	)
	{
		var style = ElementStyleModule.CreateGanttPlotProcessStyle(properties, path)
			?? throw new InvalidOperationException("No GanttGraphicsAnnotation found for the gantt process node.");
		var labelPath = path.GetDescendents<GanttProcessLabelAnnotation>().FirstOrDefault();
		var chartLabel = labelPath?.Pipe
		(
			x =>
				x.CreateChartLabel(renderer, properties)
		);
		return new
		(
			path.Annotation.Start,
			path.Annotation.End,
			path,
			style,
			chartLabel
		);
	}

	/// <summary>
	/// Works like BuildPoint, but for bar annotations and their bar label. A missing style throws
	/// here as well.
	/// </summary>
	private static GanttVectorBar BuildProcessBar
	(
		ISyntaxPropertyResolver properties,
		SyntaxNodePath<GanttBarAnnotation> path,
		SyntaxTreeRenderer renderer
	)
	{
		var style = ElementStyleModule.CreateGanttPlotProcessStyle(properties, path)
			?? throw new InvalidOperationException("No GanttGraphicsAnnotation found for the gantt bar node.");
		var labelPath = path.GetDescendents<GanttBarLabelAnnotation>().FirstOrDefault();
		var chartLabel = labelPath?.Pipe
		(
			x =>
				x.CreateChartLabel(renderer, properties)
		);
		return new
		(
			path.Annotation.Start,
			path.Annotation.End,
			path,
			style,
			chartLabel
		);
	}

	/// <summary>
	/// Besides the required style and optional first label, a bracket may take the first shade
	/// descendant. The shade's style also depends on the plot configuration.
	/// </summary>
	private static GanttPlotBracket BuildProcessBracket
	(
		ISyntaxPropertyResolver properties,
		SyntaxNodePath<GanttBracketAnnotation> path,
		PlotConfiguration plotConfiguration,
		SyntaxTreeRenderer renderer
	)
	{
		var style = ElementStyleModule.CreateGanttPlotBracketStyle(properties, path)
			?? throw new InvalidOperationException("No GanttGraphicsAnnotation found for the gantt bracket node.");
		var labelPath = path.GetDescendents<GanttBracketLabelAnnotation>().FirstOrDefault();
		var chartLabel = labelPath?.Pipe
		(
			x =>
				x.CreateChartLabel(renderer, properties)
		);
		var shadePath = path.GetDescendents<GanttBracketShadeAnnotation>().FirstOrDefault();
		var shade = shadePath?.Pipe
		(
			x =>
				new GanttPlotBracketShade(x, ElementStyleModule.CreateGanttPlotBracketShadeStyle(properties, x, plotConfiguration))
		);
		return new
		(
			path.Annotation.Start,
			path.Annotation.End,
			path,
			style,
			shade,
			chartLabel
		);
	}

	/// <summary>
	/// Unlike processes and bars, a milestone is placed by a single DateTime and the location of
	/// its position instead of a start and end.
	/// </summary>
	private static GanttProcessMilestone BuildProcessMilestone
	(
		ISyntaxPropertyResolver properties,
		SyntaxNodePath<GanttMilestoneAnnotation> path,
		SyntaxTreeRenderer renderer
	)
	{
		var style = ElementStyleModule.CreateGanttPlotMilestoneStyle(properties, path)
			?? throw new
				InvalidOperationException("No GanttGraphicsAnnotation found for the gantt milestone node.");
		var labelPath = path.GetDescendents<GanttMilestoneLabelAnnotation>().FirstOrDefault();
		var chartLabel = labelPath?.Pipe
		(
			x =>
				x.CreateChartLabel(renderer, properties)
		);
		return new
		(
			path.Annotation.DateTime,
			path.Annotation.Position.Location,
			path,
			style,
			chartLabel
		);
	}

	/// <summary>
	/// Produces one vector per column with no auxiliary shapes. Its lines keep the order in which
	/// the nodes arrive.
	/// </summary>
	private static GanttVector BuildVector
	(
		int columnIndex,
		IEnumerable<PlotHarvesterPlotNode> nodes,
		ISyntaxPropertyResolver properties,
		PlotConfiguration plotConfiguration,
		SyntaxTreeRenderer renderer
	)
	{
		var lines = nodes
			.Select
			(
				x =>
					BuildLine(x, properties, plotConfiguration, renderer)
			)
			.ToImmutableArray();
		return new
		(
			ImmutableArray<IPlotAuxiliaryShape>.Empty,
			PlotKind.Gantt,
			columnIndex,
			lines
		);
	}

	/// <summary>
	/// The border thickness is resolved at the date axis node itself. The weekend shading and
	/// visibility flags are copied unchanged from the axis configuration.
	/// </summary>
	private static GanttAxisVisual GetAxisVisual
	(
		ISyntaxNodePath axisNodePath,
		SyntaxPropertyResolver properties,
		DateAxisConfiguration dateAxisConfiguration
	)
	{
		var borderThickness = properties.ResolveValue<double, BorderThicknessProperty>(axisNodePath);
		var axisStyle = new GanttAxisStyle
		(
			borderThickness,
			dateAxisConfiguration.ShadeWeekends,
			dateAxisConfiguration.ShowWeekends
		);
		return new
		(
			axisStyle
		);
	}

	private static double HarvestProcessFontSize
	(
		IEnumerable<PlotHarvesterPlotNode> nodes,
		SyntaxPropertyResolver properties
	)
	{
		// Only the root of the first node is searched, so an empty node sequence yields no paths
		// at all.
		var paths = nodes
			.Take(1)
			.Select
			(
				x =>
					x.NodePath.GetRoot()
			)
			.SelectMany
			(
				x =>
					x
						.GetDescendents<TextFlowSyntaxAnnotation>()
			);
		var fontSizes = paths
			.Select
			(
				properties.ResolveValue<double, FontSizeProperty>
			);
		// This returns the largest resolved font size, for example 9 and 12 give 12. When there
		// are no nodes or no text flow annotations, it falls back to 11.
		return fontSizes.DefaultIfEmpty(11).Max();
	}

	private static int ResolveActivityIndentation
	(
		PlotHarvesterPlotNode node,
		ISyntaxPropertyResolver properties
	)
	{
		// Uses the nearest enclosing activity annotation, and the indentation is 0 when the node
		// has none.
		var activityNodePath = node.NodePath.GetClosest<GanttActivityAnnotation>();
		return activityNodePath is null
			? 0
			: activityNodePath.Annotation.Indentation;
	}

	private static Thickness ResolveActivityMargin
	(
		PlotHarvesterPlotNode node,
		ISyntaxPropertyResolver properties
	)
	{
		// A node inside a cell takes its margin from the margin property. Any other node gets the
		// fixed thickness (0, 2, 0, 2).
		var isRepeatingSegment = node.NodePath.GetClosest<CellSyntaxAnnotation>() is not null;
		return isRepeatingSegment
			? properties.ResolveValue<Thickness, MarginProperty>(node.NodePath)
			: new(0, 2, 0, 2);
	}

	public static IPlot Build
	(
		PlotHarvesterPlotPackage harvestPackage,
		ISyntaxPackageResult packageResult,
		SyntaxTreeRenderer renderer
	)
	{
		// Every later step relies on gantt-specific configuration, so any other annotation type is
		// rejected here.
		if (harvestPackage.PlotAnnotation is not GanttPlotAnnotation plotAnnotation)
		{
			throw new InvalidOperationException("Must be gantt annotation");
		}

		// This single resolver is shared by all builders below and by the label template.
		var properties = SyntaxPropertyResolver.From(packageResult);

		var plotSpaceDefinition = new GanttPlotSpaceDefinition();
		var dateAxisConfiguration = plotAnnotation.DateAxisConfiguration;
		// GroupBy keeps groups in the order their column index first appears, so vectors follow
		// the first occurrence of each column.
		var vectors = harvestPackage
			.Nodes
			.GroupBy
			(
				x =>
					x.ColumnIndex
			)
			.Select
			(
				x =>
					BuildVector
					(
						x.Key,
						x,
						properties,
						plotAnnotation.PlotConfiguration,
						renderer
					)
			)
			.ToImmutableArray();

		// Only the first plot cross annotation is used. Without one, the plot-level milestones and
		// brackets stay empty.
		var plotCrossPath = packageResult
			.FindBySelector
			(
				new AnnotationTypeSelector<PlotCrossAnnotation>()
			)
			.FirstOrDefault();
		var milestones = ImmutableArray<GanttProcessMilestone>.Empty;
		var plotBrackets = ImmutableArray<GanttPlotBracket>.Empty;
		if (plotCrossPath is not null)
		{
			milestones = plotCrossPath
				.GetDirectDescendents<GanttMilestoneAnnotation>()
				.Select
				(
					x =>
						BuildProcessMilestone(properties, x, renderer)
				)
				.ToImmutableArray();
			plotBrackets = plotCrossPath
				.GetDirectDescendents<GanttBracketAnnotation>()
				.Select
				(
					x =>
						BuildProcessBracket(properties, x, plotAnnotation.PlotConfiguration, renderer)
				)
				.ToImmutableArray();
		}

		// Called with a date and an axis level. It locates the first gantt plot area column
		// matching that label level and returns null when no such column or text flow exists.
		var productedByColumnTemplate = new ChartLabelDateTemplate
		(
			(dateTimeInvariant, level) =>
			{
				var selector = new LabelLevelSelector(level);
				var columnDescendentPath = packageResult
					.FindBySelector
					(
						new AllSelector
						(
							new ColumnTypeSelector(DimensionType.GanttPlotArea),
							selector
						)
					)
					.FirstOrDefault();
				if (columnDescendentPath is null)
				{
					return null;
				}

				var textFlowPath = columnDescendentPath
					.GetDirectDescendents<TextFlowSyntaxAnnotation>()
					.FirstOrDefault();
				if (textFlowPath is null) return null;
				// The date is injected as the data of just this text flow node. The resulting
				// resolver, not the shared one, is what gets rendered.
				var nodeSelector = new ExactNodeSelector(textFlowPath.Current);
				var data = Text.FromInline
				(
					new DateTimeRun
					(
						dateTimeInvariant,
						TextStyle.Empty
					)
				);
				var intermediateResolver = properties.SetProperty<DataProperty, Text>
					(
						data,
						nodeSelector
					);
				// Month labels are additionally trimmed with a character ellipsis when their text
				// does not fit.
				if (level == DateAxisLevel.Month)
				{
					intermediateResolver = intermediateResolver
						.SetProperty<TextTrimmingProperty, TextTrimming>(TextTrimming.CharacterEllipsis, nodeSelector);
				}

				var element = renderer.RenderNode(textFlowPath, intermediateResolver);

				var labelPath = columnDescendentPath;
				// The label is anchored to the column path, drawn at z order 2 with the rendered
				// text as its child, and centered inside its slot.
				return ChartLabel.Create
				(
					ChartLabelElement.Create(labelPath)
						.WithZOrder(2)
						.WithChild(element),
					LabelPlacementInside.Center
				);
			}
		);
		// First throws when the package contains no date axis annotation.
		var dateAxisAnnotationPath = packageResult
			.FindBySelector
			(
				new AnnotationTypeSelector<DateAxisAnnotation>()
			)
			.First();

		// The localization info is resolved at the date axis node. When it is null, the current
		// culture's name picks the culture for the week-start map.
		var locationInfo = packageResult.ResolveValue<LocalizationInfo?, LocalizationInfoProperty>(dateAxisAnnotationPath);

		var weekStartBehavior = WeekdayStateMap.Create
		(
			CultureInfoProvider.Get
			(
				locationInfo is null
					? CultureInfo.CurrentCulture.Name
					: locationInfo.Locale
			)
		);
		// The hide-weekends argument is the negation of ShowWeekends.
		var dateAxisDefinition = new DateAxisDefinition
		(
			dateAxisAnnotationPath,
			dateAxisConfiguration.MinValue,
			dateAxisConfiguration.MaxValue,
			productedByColumnTemplate,
			dateAxisConfiguration.Levels,
			dateAxisConfiguration.FirstDayOfWeek,
			!dateAxisConfiguration.ShowWeekends,
			weekStartBehavior
		);
		var axisVisual = GetAxisVisual(dateAxisAnnotationPath, properties, dateAxisConfiguration);
		// The cast throws when the producer is not a GanttObject.
		var producer = (GanttObject)plotAnnotation.Producer;
		// The font size is taken from text flow annotations under the first node's root.
		var processFontSize = HarvestProcessFontSize(harvestPackage.Nodes, properties);
		var plot = new GanttPlot
		(
			plotSpaceDefinition,
			dateAxisDefinition,
			axisVisual,
			vectors,
			milestones,
			plotBrackets,
			producer.LocalizationInfo,
			processFontSize
		);
		return plot;
	}
}
