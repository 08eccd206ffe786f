/*
 * Builds the syntax package for a chart legend, with one entry per visible series of the
 * referenced plot; each entry holds a graphics box with a marker and a text label. Series are
 * collected from the referenced result's package and grouped by series key, and their order may be
 * reversed depending on the legend's sorting mode, the chart direction and whether the plot kinds
 * stack. Styling on each entry is copied from the chart's own series and marker graphics wherever
 * all source nodes agree on a value. Static style customizations from the plot definition are also
 * applied. Once the tree exists, labels resolving to the series-name-with-CAGR calculation get the
 * CAGR text appended, and then the root node is pushed and the package returned.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using Dratanor.Data;
using Dratanor.Data.Infrastructure;
using Dratanor.Elements.Primitives;
using Dratanor.Library.Serializable.Typography;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Migration;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.NotificationSystem;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.Processes.PlotHarvest.Modules;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Properties;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Dratanor.Oak.Core.SyntaxStructure.Modules;
using Dratanor.Oak.Core.SyntaxStructure.Values;
using Dratanor.Oak.Core.SyntaxStructure.Values.SyntaxNodePaths;
using Dratanor.Oak.Core.Resources;
using Dratanor.Oak.Core.Theming;
using Grunt.Chromatics;

#nullable enable

namespace Dratanor.Oak.Core.Processes;

public static partial class ChartLegendObjectProcessor
{
	/// <summary>
	/// The resolvers and project resources go into the ambient context first, because later steps
	/// depend on them: font validation and the CAGR label resolution both read
	/// builder.AmbientContext. If the referenced result is not modifiable, the legend is an empty
	/// LegendAnnotation node that carries only the default styling below.
	/// </summary>
	public static ISyntaxPackage CreateSyntaxPackage(ChartLegendObject legendObject, Project project,
		IPageObjectResult referencedResult, ISyntaxExternalReferenceResolver<FontFamilyKey, ImmutableFontFamily> fontResolver,
		ISyntaxExternalReferenceResolver<IColorSchemePointer, IColorScheme> colorSchemeResolver,
		ISyntaxExternalReferenceResolver<IExternalColorPointer, global::Grunt.Chromatics.Color> colorResolver)
	{
		var builder = new SyntaxPackageBuilder();
		builder.AddToAmbientContext(fontResolver);
		builder.AddToAmbientContext(colorSchemeResolver);
		builder.AddToAmbientContext(colorResolver);
		builder.AddToAmbientContext(project.Resources);

		PageObjectProcessor.ApplyPageObjectDefaults(builder, 0);
		// Every descendant starts at font size 10; legacy legends without the ReverseSeriesOrder
		// flag set 11 on all nodes further down.
		builder.SetProperty<FontSizeProperty, double>(10,
			new DescendantsOfSelector(new AllSelector(Array.Empty<ISyntaxNodeSelector>())));
		builder.SetProperty<HorizontalAlignmentProperty, HorizontalAlignment>(HorizontalAlignment.Left,
			new DescendantsOfSelector(new AnnotationTypeSelector<TextFlowSyntaxAnnotation>()));
		builder.SetProperty<BorderColorProperty, Color>(global::Grunt.Chromatics.Colors.Transparent,
			new DescendantsOfSelector(new AnnotationTypeSelector<LegendSeriesGraphicsAnnotation>()));
		// The margin targets text-flow nodes that are children of a series entry, that is, each
		// entry's label.
		builder.SetProperty<MarginProperty, Thickness>(new Thickness(0, 4, 4, 4),
			new AllSelector(new ISyntaxNodeSelector[]
			{
				new AnnotationTypeSelector<TextFlowSyntaxAnnotation>(),
				new ChildOfSelector(new AnnotationTypeSelector<LegendSeriesAnnotation>()),
			}));

		var nodeBuilder = ImmutableList.CreateBuilder<SyntaxNode>();
		var seriesInfo = ImmutableArray<SeriesInfo>.Empty;

		// Track labels that need CAGR appending after context is created
		var cagrLabelsToUpdate = new List<(SeriesInfo Series, SyntaxNode LabelNode, int LabelColumnIndex)>();

		// Only a modifiable result exposes the chart's package, which is where series, plot kinds
		// and graphics styles are read from.
		if (referencedResult is IModifiablePageObjectResult objectResult)
		{
			// Horizontal stays in effect when the result is not a chart and no plot definition is
			// found for the legend's plot key.
			var chartDirection = ChartDirection.Horizontal;
			if (objectResult is ChartObjectResult chart)
			{
				chartDirection = chart.ChartObject.ChartDirection;
				ApplyPlotDefinitionStaticStyle(builder, chart.ChartObject.Structure.PlotDefinition);
			}
			else
			{
				var plotDefinition = new ProjectInspection().FindPlotDefinition(project, legendObject.PlotKey)?.PlotDefinition;
				if (plotDefinition != null)
				{
					chartDirection = plotDefinition.ChartDirection;
					ApplyPlotDefinitionStaticStyle(builder, plotDefinition);
				}
			}

			var legendSourceSyntaxPackage = objectResult.Package;
			seriesInfo = CalculateSeriesInfo(legendObject, legendSourceSyntaxPackage);

			var reverseSeriesOrder = false;
			// Legacy legends keep the source series order and switch to font size 11; only flagged
			// legends go through the sorting-mode logic.
			if (!legendObject.Version.IsEnabled(ObjectVersionFlag.ReverseSeriesOrder))
			{
				builder.SetProperty<FontSizeProperty, double>(11, new AllSelector(Array.Empty<ISyntaxNodeSelector>()));
			}
			else
			{
				var plotAnnotations = legendSourceSyntaxPackage
					.FindBySelector(new AllSelector(new ISyntaxNodeSelector[]
					{
						new AnnotationTypeSelector<IPlotSyntaxAnnotation>(),
						new PartOfPlotSelector(legendObject.PlotKey),
					}))
					.Select(x => x.Current.Annotation)
					.OfType<IPlotSyntaxAnnotation>();

				// Example: a line plot plus one kind not in the set gives any true, all false, so
				// isAllStackable is false. With no plot annotations at all, Any is false but All
				// is vacuously true, so isAllStackable is again false, and ReversedVisual then
				// reverses the order.
				var isAnyNonStackablePlotKind = plotAnnotations.Any(x => s_nonStackablePlotKinds.Contains(x.PlotKind));
				var allNonStackablePlotKind = plotAnnotations.All(x => s_nonStackablePlotKinds.Contains(x.PlotKind));
				var isAllStackable = !allNonStackablePlotKind && !isAnyNonStackablePlotKind;
				// Sorting modes that are not listed in this switch keep the original order.
				switch (legendObject.SortingMode)
				{
					case LegendSortingMode.Unspecified:
						if (chartDirection == ChartDirection.Horizontal && isAllStackable)
							reverseSeriesOrder = true;
						break;
					case LegendSortingMode.ReversedVisual:
						if (allNonStackablePlotKind || isAnyNonStackablePlotKind)
							reverseSeriesOrder = true;
						else if (chartDirection == ChartDirection.Vertical && isAllStackable)
							reverseSeriesOrder = true;
						break;
				}
			}

			// The graphics box is sized from the font size of its sibling text-flow node (see
			// LegendSeriesGraphicsSizeFromFont), so marker boxes scale with the label text.
			var legendSeriesGraphicsSize = new LegendSeriesGraphicsSizeFromFont(PropertyValueBinding.RelativePath<double, FontSizeProperty>(new SiblingRelativeNodePath<TextFlowSyntaxAnnotation>()));
			builder.SetProperty<WidthProperty, Modification.ModableLength>(legendSeriesGraphicsSize, new AnnotationTypeSelector<LegendSeriesGraphicsAnnotation>());
			builder.SetProperty<HeightProperty, Modification.ModableLength>(legendSeriesGraphicsSize, new AnnotationTypeSelector<LegendSeriesGraphicsAnnotation>());

			// Example: three series reversed gives start 2, end -1 and step -1, visiting 2, 1, 0.
			// An empty list reversed gives start -1 and end -1, so the loop never runs.
			var seriesStart = reverseSeriesOrder ? seriesInfo.Length - 1 : 0;
			var seriesEnd = reverseSeriesOrder ? -1 : seriesInfo.Length;
			var direction = reverseSeriesOrder ? -1 : 1;
			var visibleSeriesIndex = 0;

			for (var originalIndex = seriesStart; originalIndex != seriesEnd; originalIndex += direction)
			{
				// Series that are hidden are skipped before any node is built, so they take up no
				// position in the legend.
				var series = seriesInfo[originalIndex];
				if (!series.IsVisible)
					continue;

				// The plot kind comes from the first node path's closest plot annotation and falls
				// back to 0 when the series has no paths or no such annotation.
				var plotKind = !series.NodePaths.IsEmpty ? series.NodePaths[0].GetClosestAnnotationOfType<IPlotSyntaxAnnotation>()?.PlotKind ?? 0 : 0;
				var seriesAnnotation = new LegendSeriesAnnotation(legendObject, legendObject.PlotKey, series.Key, plotKind, series.Name);

				var markerNode = SyntaxNode.Create(new LegendSeriesMarkerAnnotation(legendObject));
				// Pass raw Text to TextFlowSyntaxAnnotation - CAGR will be appended after context creation
				var labelNode = SyntaxNode.Create(new TextFlowSyntaxAnnotation(legendObject, new ConcreteDataPointer(series.Name)));
				var legendSeriesGraphics = new LegendSeriesGraphicsAnnotation(legendObject);
				// Entry shape: the series node has two children, the graphics node (which wraps
				// the marker) first and the label second.
				var graphicsNodes = SyntaxNode.Create(legendSeriesGraphics, markerNode);
				var seriesShape = SyntaxNode.Create(seriesAnnotation, graphicsNodes, labelNode);
				nodeBuilder.Add(seriesShape);

				// Track labels that need CAGR appending after context is created
				if (series.CagrResult != null)
					cagrLabelsToUpdate.Add((series, labelNode, visibleSeriesIndex));

				// This counts only visible series in legend order, so it matches the entry's child
				// position under the legend root that the CAGR pass traverses to.
				visibleSeriesIndex++;

				// Graphics paths are gathered across every node path of the series, so a value is
				// copied only when all of them agree.
				var plotSeriesGraphicsPaths = series.NodePaths.SelectMany(x => x.GetDescendents<PlotSeriesGraphicsAnnotation>()).ToImmutableArray();
				if (!plotSeriesGraphicsPaths.IsEmpty)
				{
					// An exact-node selector confines these copied styles to this series' own
					// graphics node, so other entries are unaffected.
					var selectExistingGraphics = new ExactNodeSelector(graphicsNodes);
					SetFromCommonValue<IPattern, PatternProperty>(builder, legendSourceSyntaxPackage,
						plotSeriesGraphicsPaths, selectExistingGraphics);
					SetFromCommonValue<global::Grunt.Chromatics.Color, FillProperty>(builder, legendSourceSyntaxPackage,
						plotSeriesGraphicsPaths, selectExistingGraphics);
					SetFromCommonValue<double, BorderThicknessProperty>(builder, legendSourceSyntaxPackage,
						plotSeriesGraphicsPaths, selectExistingGraphics);
					SetFromCommonValue<global::Grunt.Chromatics.Color, BorderColorProperty>(builder, legendSourceSyntaxPackage,
						plotSeriesGraphicsPaths, selectExistingGraphics);
					SetFromCommonValue<double, LineThicknessProperty>(builder, legendSourceSyntaxPackage,
						plotSeriesGraphicsPaths, selectExistingGraphics);
					SetFromCommonValue<Line, LineProperty>(builder, legendSourceSyntaxPackage,
						plotSeriesGraphicsPaths, selectExistingGraphics);

					if (plotKind == PlotKind.Radar)
					{
						// Radar charts use RadarFillGraphicsAnnotation for baseline fill regions.
						// This must come AFTER the PlotSeriesGraphicsAnnotation fill to take precedence.
						// Without this, the fill set above would immediately override the fill-transparent
						// style defined on the radar container node during endpoint reduction.
						var radarFillPaths = series.NodePaths.SelectMany(x => x.GetDescendents<RadarFillGraphicsAnnotation>()).ToImmutableArray();
						if (!radarFillPaths.IsEmpty)
							SetFromCommonValue<global::Grunt.Chromatics.Color, FillProperty>(builder, legendSourceSyntaxPackage,
								radarFillPaths, selectExistingGraphics);
						// Use lower priority for PlotSeriesGraphicsAnnotation fill and border color
						// Radar container nodes don't have BorderColorProperty set, so inherit is null
						// giving _setValues=false. The PSGA border color (actual series color with opacity)
						// should win over the container's Transparent fill.
						SetFromCommonValue<global::Grunt.Chromatics.Color, FillProperty, BorderColorProperty>(builder, legendSourceSyntaxPackage,
							plotSeriesGraphicsPaths, selectExistingGraphics);
						// RadarFillGraphicsAnnotation inherits properties from PlotSeriesGraphicsAnnotation at
						// render time, but BorderThicknessProperty and LineThicknessProperty aren't set directly
						// on RadarFillGraphicsAnnotation. Use low priority so the PSGA values win over the
						// container's Transparent baseline.
						SetFromCommonValue<double, LineThicknessProperty, BorderThicknessProperty>(builder, legendSourceSyntaxPackage,
							plotSeriesGraphicsPaths, selectExistingGraphics);
					}
				}

				// Marker fill, kind and width come from the chart's marker graphics and apply only
				// to this entry's marker node.
				var plotMarkerGraphicsPaths = series.NodePaths.SelectMany(x => x.GetDescendents<PlotMarkerGraphicsAnnotation>()).ToImmutableArray();
				if (!plotMarkerGraphicsPaths.IsEmpty)
				{
					var selectExistingMarker = new ExactNodeSelector(markerNode);
					SetFromCommonValue<global::Grunt.Chromatics.Color, FillProperty>(builder, legendSourceSyntaxPackage,
						plotMarkerGraphicsPaths, selectExistingMarker);
					SetFromCommonValue<MarkerKind, MarkerKindProperty>(builder, legendSourceSyntaxPackage,
						plotMarkerGraphicsPaths, selectExistingMarker);
					SetFromCommonValue<Modification.ModableLength, WidthProperty>(builder, legendSourceSyntaxPackage,
						plotMarkerGraphicsPaths, selectExistingMarker);
				}
			}
		}

		var legendAnnotation = new LegendAnnotation(legendObject);
		// The root is built here from the collected entries, so that the CAGR pass can resolve
		// calculations against the finished tree.
		var legendNode = new SyntaxNode(legendAnnotation, nodeBuilder.ToImmutable());

		// Append CAGR to labels after context is created (when ambient values are available)
		if (cagrLabelsToUpdate.Count > 0)
		{
			// Calculations are resolved over a temporary tree wrapping the legend node, using the
			// builder's ambient context that was filled at the start.
			var tree = new SyntaxTree(legendNode);
			var calculations = new SyntaxCalculationCollection().Resolve(tree, builder.AmbientContext);
			var rootNodePath = new SyntaxNodePath(legendNode);

			foreach (var (series, labelNode, labelColumnIndex) in cagrLabelsToUpdate)
			{
				// Find the label node by traversing the tree structure directly
				var textFlowPath = rootNodePath.Traverse(labelColumnIndex);

				// Read the current property value directly from the tree (not from entry cache)
				// This should return our CalculatedLabelDataPropertyValue
				var currentProp = builder.Properties.ResolveProperty<Dratanor.Data.Infrastructure.Text, DataProperty>(
					textFlowPath, builder.AmbientContext, calculations, PropertyOrigin.Everything);

				// Only values that a LabelCalculation customization from
				// ApplyPlotDefinitionStaticStyle set to the series-name-with-CAGR calculation
				// trigger the append; every other label keeps the raw series name.
				if (currentProp is CalculatedLabelDataPropertyValue calculatedProp &&
					calculatedProp.LabelCalculation is SeriesNameWithSeriesCagrCalculation)
				{
					// Now append CAGR to the text and set it back on just the TextFlowNode
					var appendedText = ChartLabelModule.AppendCagr(series.Name, series.CagrResult!);

					// Use the ExactNodeSelector targeting only the TextFlowNode for the label
					builder.SetProperty<DataProperty, Dratanor.Data.Infrastructure.Text>(appendedText,
						new ExactNodeSelector(labelNode));
				}
			}
		}

		// Pushing the root last means the package carries the CAGR overrides along with everything
		// set earlier.
		builder.PushRootNode(legendNode);
		return builder.ToPackage();
	}

	/// <summary>
	/// These kinds count as non-stackable in the series-order decision; any plot kind missing from
	/// this set is treated as stackable.
	/// </summary>
	private static readonly HashSet<PlotKind> s_nonStackablePlotKinds = new()
	{
		PlotKind.LinePlot,
		PlotKind.ClusteredColumn,
		PlotKind.ClusteredBar,
		PlotKind.Radar,
	};

	/// <summary>
	/// NodePaths holds every source node that shares the series key. IsVisible is false for series
	/// the legend lists as deleted.
	/// </summary>
	private sealed record SeriesInfo(SeriesKey Key, ImmutableArray<SyntaxNodePath<IPlotSeriesAnnotation>> NodePaths,
		Dratanor.Data.Infrastructure.Text Name, bool IsVisible, ICagrCalculationResult? CagrResult)
	{
		public Dratanor.Data.Infrastructure.Text DisplayName => IsVisible ? Name : Dratanor.Data.Infrastructure.Text.FromString("(Hidden)");
	}

	/// <summary>
	/// Nodes are grouped by series key; LINQ GroupBy orders groups by where each key first appears
	/// in the FindBySelector results. Name and CAGR are computed from the first path of each group
	/// only.
	/// </summary>
	private static ImmutableArray<SeriesInfo> CalculateSeriesInfo(ChartLegendObject legendObject, ISyntaxPackageResult sourcePackage)
	{
		var seriesGroup = sourcePackage.FindBySelector(new AllSelector(new ISyntaxNodeSelector[]
			{
				new AnnotationTypeSelector<IPlotSeriesAnnotation>(),
				new PartOfPlotSelector(legendObject.PlotKey),
			}))
			.Select(x => new SyntaxNodePath<IPlotSeriesAnnotation>(x, (IPlotSeriesAnnotation)x.Current.Annotation))
			.GroupBy(x => x.Annotation.Key)
			.ToImmutableArray();

		// A plot with no series nodes yields an empty array, which leaves the legend without
		// entries.
		if (seriesGroup.IsEmpty)
			return ImmutableArray<SeriesInfo>.Empty;

		var seriesInfoBuilder = ImmutableArray.CreateBuilder<SeriesInfo>(seriesGroup.Length);

		foreach (var seriesNodes in seriesGroup)
		{
			var seriesKey = seriesNodes.Key;
			var nodePaths = seriesNodes.ToImmutableArray();
			if (nodePaths.IsEmpty)
				continue;

			// Deleted series are kept in the array but marked invisible, so the build loop skips
			// them.
			var isVisible = !legendObject.DeletedSeries.Contains(seriesKey);
			var labelText = LabelCalculationModule.GetNameForSeries(nodePaths[0], sourcePackage.AmbientContext);
			var cagrResult = LabelCalculationModule.CalculateSeriesCagrForSeries(nodePaths[0], sourcePackage.AmbientContext);
			var series = new SeriesInfo(seriesKey, nodePaths, labelText, isVisible, cagrResult);
			seriesInfoBuilder.Add(series);
		}

		return seriesInfoBuilder.ToImmutable();
	}

	/// <summary>
	/// Plot definitions that are not static-style leave the builder untouched.
	/// </summary>
	private static void ApplyPlotDefinitionStaticStyle(SyntaxPackageBuilder builder, IPlotDefinition plotDefinition)
	{
		if (plotDefinition is IStaticStylePlotDefinition staticStylePlotDefinition)
		{
			#pragma warning disable CS0618
			foreach (var c in staticStylePlotDefinition.Style.FontColor.Customizations)
			{
				// Font color, size and family apply to all descendants of each customization
				// target, whereas label calculations use the target selector directly.
				var nodeSelector = new DescendantsOfSelector(c.Target.GetSelector());
				var propertyValue = new FontColorPropertyValue(c.Value);
				builder.SetProperty<ForegroundProperty, Color>(propertyValue, nodeSelector);
			}

			foreach (var c in staticStylePlotDefinition.Style.FontSize.Customizations)
			{
				var nodeSelector = new DescendantsOfSelector(c.Target.GetSelector());
				var propertyValue = new FontSizePropertyValue(c.Value);
				builder.SetProperty<FontSizeProperty, double>(propertyValue, nodeSelector);
			}

			foreach (var c in staticStylePlotDefinition.Style.LabelFontFamily.Customizations)
			{
				var nodeSelector = new DescendantsOfSelector(c.Target.GetSelector());
				var fontKey = c.Value;
				var propertyValue = new FontFamilyPropertyValue(c.Value, PropertyOrigin.StaticFormatting);
				// The font is checked against the ambient context, which holds the font resolver
				// added at the start. A font that cannot be resolved is reported as a notification
				// rather than set.
				if (propertyValue.Validate(builder.AmbientContext))
					builder.SetProperty<FontFamilyProperty, ImmutableFontFamily>(propertyValue, nodeSelector);
				else
					builder.ReportNotification(new FontNotAvailableNotification(fontKey.InvariantName));
			}
			#pragma warning restore CS0618

			foreach (var c in staticStylePlotDefinition.Style.LabelCalculation.Customizations)
			{
				ISyntaxNodeSelector nodeSelector;
				// Only the two legend-label targets are handled here; customizations aimed at any
				// other target are skipped.
				switch (c.Target)
				{
					case LegendLabelsCustomizationTarget:
					case SpecificLegendLabelCustomizationTarget:
						nodeSelector = c.Target.GetSelector();
						builder.SetProperty<DataProperty, Dratanor.Data.Infrastructure.Text>(new CalculatedLabelDataPropertyValue(c.Value), nodeSelector);
						break;
				}
			}
		}
	}

	private static void SetFromCommonValue<TValue, TProperty>(SyntaxPackageBuilder builder, ISyntaxPackageResult fromPackage,
		IEnumerable<ISyntaxNodePath> fromPaths, ISyntaxNodeSelector toSelector)
		where TProperty : ISyntaxProperty<TValue>
	{
		// Passing the same property twice routes through the two-property overload, whose type
		// check makes sure it is set only once.
		SetFromCommonValue<TValue, TProperty, TProperty>(builder, fromPackage, fromPaths, toSelector);
	}

	/// <summary>
	/// Sets each of the two properties on the selected legend nodes to the value that every source path of the chart
	/// resolves to; a property whose sources differ, or that has no source path, is left to the legend's own rules.
	/// </summary>
	private static void SetFromCommonValue<TValue, TProperty1, TProperty2>(SyntaxPackageBuilder builder, ISyntaxPackageResult fromPackage,
		IEnumerable<ISyntaxNodePath> fromPaths, ISyntaxNodeSelector toSelector)
		where TProperty1 : ISyntaxProperty<TValue>
		where TProperty2 : ISyntaxProperty<TValue>
	{
		// The sequence is materialized once so that both properties compare against the same path
		// list.
		var paths = fromPaths.ToImmutableArray();
		if (TryGetCommonValue<TValue, TProperty1>(fromPackage, paths, out var value1))
			builder.SetProperty<TProperty1, TValue>(value1, toSelector);
		if (typeof(TProperty2) != typeof(TProperty1) && TryGetCommonValue<TValue, TProperty2>(fromPackage, paths, out var value2))
			builder.SetProperty<TProperty2, TValue>(value2, toSelector);
	}

	/// <summary>
	/// Example: three paths whose fills resolve to A, A and B return false when the check reaches
	/// index 2. A single path returns its own value. No paths returns false, with value left at
	/// default.
	/// </summary>
	private static bool TryGetCommonValue<TValue, TProperty>(ISyntaxPackageResult fromPackage, ImmutableArray<ISyntaxNodePath> paths, out TValue value)
		where TProperty : ISyntaxProperty<TValue>
	{
		value = default!;
		if (paths.IsEmpty)
			return false;

		value = fromPackage.ResolveValue<TValue, TProperty>(paths[0]);
		for (var i = 1; i < paths.Length; i++)
		{
			// The comparison uses the value type's default equality, so whether two patterns or
			// lines count as the same depends on how those types define Equals.
			if (!EqualityComparer<TValue>.Default.Equals(value, fromPackage.ResolveValue<TValue, TProperty>(paths[i])))
				return false;
		}

		return true;
	}

	/// <summary>
	/// Turns a font-size binding into a square length for the legend graphics box: the resolved
	/// font size plus 2, as an absolute length.
	/// </summary>
	private sealed class LegendSeriesGraphicsSizeFromFont(ISyntaxPropertyValue<double> binding) : ISyntaxPropertyValue<Modification.ModableLength>
	{
		private readonly ISyntaxPropertyValue<double> _binding = binding ?? throw new ArgumentNullException(nameof(binding));

		public ITraceableValue<Modification.ModableLength> ResolveValue(ISyntaxAmbientContext ambientContext,
			ISyntaxChainedValueResolver<Modification.ModableLength> chainedProperty,
			ISyntaxPropertyCollection properties, ISyntaxCalculationResultCollection calculations)
		{
			// The binding is set on the chained path and then resolved there, so the relative
			// sibling path is read from the graphics node's own position. Example: a label font
			// size of 10 gives 12, and the legacy 11 gives 13.
			var legendFontSize = properties
				.SetProperty<FontSizeProperty, double>(_binding,
					new SyntaxNodePathSelector(chainedProperty.Path)).ResolveValue<double, FontSizeProperty>(
					chainedProperty.Path, ambientContext, calculations);
			return TraceableValue.Default(Modification.ModableLength.Absolute(legendFontSize + 2));
		}
	}
}
