/*
 * Builds a categorical plot, either vertical or horizontal, from a harvested plot package. Both
 * entry points end in BuildVectorCentricPlot. It works out the value and category axis definitions
 * and the shared axis, gridline and origo-line visuals, then hands everything to BuildPlot.
 * BuildPlot groups the package nodes into vectors, turns each group into a PlotPart through the
 * supplied category generator, and wraps the parts in plot vectors that share one axis-break
 * color. The egocentric entry point adapts a per-node category generator into a per-vector one
 * through EgoToVector.
 */
using System.Collections.Immutable;
using Dratanor.Foundation;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.PlotRendering;
using Dratanor.Oak.Core.PlotRendering.AuxiliaryShapes;
using Dratanor.Oak.Core.PlotRendering.Spaces;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Properties;
using Dratanor.Oak.Core.Theming;
using Grunt.Chromatics;

namespace Dratanor.Oak.Core.Processes.PlotHarvest.Modules;

/// <summary>
/// Stateless helpers: every input arrives as a parameter, and the only lookups are into the syntax
/// tree held by the package result.
/// </summary>
public static class PlotBuilderModule
{
    // -----------------------------------------------------------------------
    // Entry points
    // -----------------------------------------------------------------------

    public static TPlot BuildEgocentricPlot<TPlot>(PlotHarvesterPlotPackage package,
        ISyntaxPackageResult packageResult,
        SyntaxTreeRenderer renderer,
        ICategoricalPlotSyntaxAnnotation plotAnnotation,
        ChartDirection chartDirection,
        ImmutableDictionary<string, object> attributes,
        Func<PlotHarvesterPlotNode, Category> generateCategory
    ) where TPlot : IPlot
    {
        // The resolver is built once here and captured by the lambda, so each vector group reuses
        // it instead of building a new one.
        var properties = SyntaxPropertyResolver.From(packageResult);

        // Each vector group of nodes maps to one category per node plus the series found from the
        // group's first node.
        return BuildVectorCentricPlot<TPlot>(package, packageResult, renderer, plotAnnotation, chartDirection, attributes, x=> {
            return EgoToVector(x, generateCategory, renderer, properties);
            });
    }

    public static TPlot BuildVectorCentricPlot<TPlot>(PlotHarvesterPlotPackage package,
        ISyntaxPackageResult packageResult,
        SyntaxTreeRenderer renderer,
        ICategoricalPlotSyntaxAnnotation plotAnnotation,
        ChartDirection chartDirection,
        ImmutableDictionary<string, object> attributes,
        Func<IEnumerable<PlotHarvesterPlotNode>, (ImmutableArray<Category>, ImmutableArray<CategoricalSpaceSeries>)> generateVectorCategories
    ) where TPlot : IPlot
    {
        // Value axis

        var valueAxisDefinition = ValueAxisModule.CreateValueAxisDefinition(plotAnnotation.ValueAxisConfiguration);

        // Category axis

        var categoryIndexMap = package.Nodes
            .GroupBy(x => GetCategoryIndex(x, chartDirection), x => x.NodePath.Parent)
            .Select(x => (x.Key, x.ExceptNulls().FirstOrDefault()))
            .Where(x => x.Item2 != null)
            .Select(x => (x.Key, x.Item2!))
            .ToImmutableDictionary(x => x.Key, x => x.Item2);

        // Only categories whose parent node has a direct CategoryLabelAnnotation child get an
        // entry, so this map can hold fewer keys than categoryIndexMap.
        var categoryLabelMap = categoryIndexMap
            .Select(x => (x.Key, x.Value.GetDirectDescendents<CategoryLabelAnnotation>().FirstOrDefault()))
            .Where(x => x.Item2 != null)
            .Select(x => (x.Key, x.Item2!))
            .ToImmutableDictionary(x => x.Key, x => x.Item2);

        // The category axis node is searched from the tree root, not from the plot's own node
        // path.
        var rootNodePath = new SyntaxNodePath(packageResult.SyntaxTree.RootNode);
        // A missing category-axis node is fatal, because no category axis definition can be made
        // without its configuration.
        var categoryAxisNodePath = CategoryAxisModule.FindCategoryAxisNode(plotAnnotation, rootNodePath) ?? throw new InvalidOperationException($"No category-axis node was found for {plotAnnotation.Producer}.");
        var categoryAxisDefinition = CategoryAxisModule.CreateCategoryAxisDefinition(categoryAxisNodePath.Annotation.CategoryAxisConfiguration, renderer, packageResult, categoryIndexMap, categoryLabelMap);

        // Value-axis visuals are harvested only by the package that is responsible for them; every
        // other package passes nulls on.
        var (primaryValueAxisVisual, secondaryValueAxisVisual) = package.IsResponsibleValueAxisVisuals ? ValueAxisModule.HarvestValueAxisPair(package.PlotAnnotation, packageResult, renderer) : (null, null);
        // The gridlines, origo line and category axis visual all follow the same responsibility
        // flag, so each is either harvested or null.
        var horizontalGridlineVisuals = package.IsResponsiblePrimaryVisuals ? GridlineModule.HarvestGridlineVisuals(package.PlotAnnotation, packageResult, ChartDirection.Horizontal) : null;
        var verticalGridlineVisuals = package.IsResponsiblePrimaryVisuals ? GridlineModule.HarvestGridlineVisuals(package.PlotAnnotation, packageResult, ChartDirection.Vertical) : null;
        var origolineVisual = package.IsResponsiblePrimaryVisuals ? GridlineModule.HarvestOrigoLineVisual(package.PlotAnnotation, packageResult, chartDirection) : null;
        var categoryAxisVisual = package.IsResponsiblePrimaryVisuals ? CategoryAxisModule.HarvestCategoryAxisVisual(categoryAxisNodePath, packageResult, renderer, categoryLabelMap) : null;

        return BuildPlot<TPlot>(
            package,
            plotAnnotation,
            chartDirection,
            generateVectorCategories,
            valueAxisDefinition,
            categoryAxisDefinition,
            (primaryValueAxisVisual, secondaryValueAxisVisual),
            horizontalGridlineVisuals,
            verticalGridlineVisuals,
            origolineVisual,
            categoryAxisVisual,
            attributes,
            renderer,
            packageResult);
    }

    // -----------------------------------------------------------------------
    // Vector index helpers
    // -----------------------------------------------------------------------

    public static int GetCategoryIndex(this PlotHarvesterPlotNode node, ChartDirection chartDirection) => chartDirection == ChartDirection.Vertical
            ? node.RowIndex
            : node.ColumnIndex;

    /// <summary>
    /// The reverse of GetCategoryIndex. In a vertical chart a node at row 2, column 5 sits in
    /// category 2 of vector 5; in a horizontal chart it sits in category 5 of vector 2. Any
    /// direction other than Vertical is treated as horizontal.
    /// </summary>
    public static int GetVectorIndex(PlotHarvesterPlotNode node, ChartDirection chartDirection) => chartDirection == ChartDirection.Vertical
            ? node.ColumnIndex
            : node.RowIndex;

    // -----------------------------------------------------------------------
    // Series building
    // -----------------------------------------------------------------------

    public static IEnumerable<CategoricalSpaceSeries> SeriesFromPoint(SyntaxNodePath<IPlotSyntaxAnnotation> nodePath, SyntaxTreeRenderer syntaxTreeRenderer, ISyntaxPropertyResolver properties)
    {
        // The key is wrapped as nullable so it can be compared directly with the cross
        // annotation's ValueAxisKey in the filter below.
        var valueAxisKey = new ValueAxisKey?(nodePath.Annotation.ValueAxisConfiguration.ValueAxisKey);
        var plotDefinitionKey = nodePath.Annotation.Owner.PlotDefinitionKey;
        var plotKind = nodePath.Annotation.PlotKind;

        // The matching plot cross is looked for among the direct children of the node's
        // grandparent. It must share the producer's plot definition key, the plot kind and the
        // value axis key. With no parent or grandparent, the result is null.
        var plotCross = nodePath.Parent?.Parent?
            .GetDirectDescendents<PlotCrossAnnotation>()
            .FirstOrDefault(x => x.Annotation.Producer is PlotDefinitionProducer producer &&
                                 producer.PlotDefinitionKey == plotDefinitionKey &&
                                 x.Annotation.PlotKind == plotKind &&
                                 x.Annotation.ValueAxisKey == valueAxisKey);

        // No matching cross means the plot has no series, so an empty sequence is returned.
        if (plotCross == null) return [];

        // The sequence is lazy: labels are built only when it is enumerated, as EgoToVector does
        // with ToImmutableArray.
        return plotCross.GetDirectDescendents<FullSeriesAnnotation>().Select(x => SeriesFromFullSeries(x, syntaxTreeRenderer, properties));
    }

    /// <summary>
    /// Picks between the dark and light automatic auxiliary colors for the given path, through the
    /// high-contrast resolver.
    /// </summary>
    private static Color ResolveAutomaticAuxiliaryColor(ISyntaxNodePath path, ISyntaxPackageResult result)
    {
        return HighContrastValueResolver.ResolveValue(
            path,
            result,
            ChartConstants.AutomaticAuxiliaryColor.DarkColor,
            ChartConstants.AutomaticAuxiliaryColor.LightColor);
    }

    /// <summary>
    /// The axis fill is used only when it is an explicit high-contrast color; otherwise the
    /// automatic dark/light choice is used.
    /// </summary>
    private static Color ResolveAxisBreakColor(PlotHarvesterPlotPackage package, ISyntaxPackageResult result)
    {
        var rootNodePath = new SyntaxNodePath(result.SyntaxTree.RootNode);

        // Finds the first value axis annotation directly under the root whose logical key matches
        // the package's value axis key.
        var valueAxisPath = rootNodePath
            .GetDirectDescendents<ValueAxisAnnotation>()
            .FirstOrDefault(x => x.Annotation.LogicalValueAxisKey == package.ValueAxisKey);

        // With no matching axis, the automatic color is resolved against the root instead.
        if (valueAxisPath == null)
            return ResolveAutomaticAuxiliaryColor(rootNodePath, result);

        // PropertyOrigin.Everything lets the fill be resolved from every origin, not only from
        // values set directly on the axis.
        var resolvedAxisFill = result.ResolvePropertyValue<Color, FillProperty>(valueAxisPath, PropertyOrigin.Everything);

        // A fill that is not a ColorPropertyValue, or whose pointer is not high contrast, falls
        // back to the automatic color resolved at the axis path.
        if (resolvedAxisFill.PropertyValue is not ColorPropertyValue colorValue || !colorValue.Pointer.IsHighContrast())
            return ResolveAutomaticAuxiliaryColor(valueAxisPath, result);

        return resolvedAxisFill.Value;
    }

    // -----------------------------------------------------------------------
    // Core builder
    // -----------------------------------------------------------------------

    private static TPlot BuildPlot<TPlot>(PlotHarvesterPlotPackage package,
        IPlotSyntaxAnnotation plotAnnotation,
        ChartDirection chartDirection,
        Func<IEnumerable<PlotHarvesterPlotNode>, (ImmutableArray<Category>, ImmutableArray<CategoricalSpaceSeries>)> generateCategories,
        IValueAxisDefinition valueAxisDefinition,
        ICategoryAxisDefinition categoryAxisDefinition,
        (IValueAxisVisual?, IValueAxisVisual?) valueAxisPair,
        GridlineVisual? horizontalGridlines,
        GridlineVisual? verticalGridlines,
        GridlineVisual? origoline,
        ICategoryAxisVisual? categoryAxisVisual,
        ImmutableDictionary<string, object> attributes,
        SyntaxTreeRenderer syntaxTreeRenderer,
        ISyntaxPackageResult syntaxPackageResult
    ) where TPlot : IPlot
    {
        // Built again here from the package result, because BuildPlot receives no resolver from
        // its callers.
        var properties = SyntaxPropertyResolver.From(syntaxPackageResult);

        // Parts

        var parts = package.Nodes
            .GroupBy(vectorIndex => GetVectorIndex(vectorIndex, chartDirection))
            .Select((vectorGroup) =>
                {
                    // There may be no plot cross node for this vector index, so plotCrossNode can
                    // be null when it is passed to the auxiliary harvesters.
                    var plotCrossNode = package.PlotCrossNodes.FirstOrDefault(x => x.NodePath.Annotation.VectorIndex == vectorGroup.Key);

                    // The tuple's first item holds the categories and its second the series,
                    // matching the generator's declared return type.
                    var plotSpace = generateCategories(vectorGroup);
                    var series = plotSpace.Item2;
                    var categories = plotSpace.Item1;

                    // Auxiliaries are harvested only by the responsible package; auxiliary shapes
                    // and clipping axes are harvested for every vector.
                    var plotAuxiliaries = package.IsResponsibleAuxiliaries ? AuxiliaryModule.HarvestAuxiliaries(categoryAxisDefinition, vectorGroup, syntaxTreeRenderer, properties, syntaxPackageResult, plotCrossNode) : ImmutableArray<IPlotAuxiliary>.Empty;
                    var auxiliaryShapes = AuxiliaryShapeModule.HarvestAuxiliaryShapes(syntaxTreeRenderer, properties, plotCrossNode);
                    var clippingAxisStyle = ClippingModule.HarvestClippingAxes(vectorGroup, syntaxPackageResult);

                    // The group key, the vector index, identifies the part.
                    return new PlotPart(vectorGroup.Key, categories, series, plotAuxiliaries, auxiliaryShapes, clippingAxisStyle);
                }
            );

        // All vectors share this single space definition, which is built from the axis definitions
        // computed by the caller.
        var plotSpace = new CategoricalPlotSpaceDefinition(
            valueAxisDefinition,
            categoryAxisDefinition
        );

        var (primaryValueAxisVisual, secondaryValueAxisVisual) = valueAxisPair;
        // Resolved once, then stamped onto every plot vector through the with-expression below.
        var axisBreakColor = ResolveAxisBreakColor(package, syntaxPackageResult);

        switch (chartDirection)
        {
            case ChartDirection.Vertical:
                {
                    // parts is a lazy query, so the generators and harvesters run here, once per
                    // vector group, when ToImmutableArray enumerates it.
                    var plotVectors = parts.Select(part => PlotVectorVertical.Create(package.ValueAxisKey, part, primaryValueAxisVisual, secondaryValueAxisVisual, categoryAxisVisual, plotAnnotation.PlotKind, attributes, horizontalGridlines, verticalGridlines, origoline, valueAxisDefinition.AxisBreaks, plotAnnotation.PlotConfiguration) with { AxisBreakColor = axisBreakColor }).ToImmutableArray();
                    // Confidence is shown only when the attribute holds a bool true; a missing
                    // entry or a non-bool value gives false.
                    var showConfidence = attributes.GetValueOrDefault("Attribute_Confidence") as bool? ?? false;

                    // The cast through object lets the concrete plot be returned as TPlot. If
                    // TPlot is not compatible with CategoricalPlotVertical, it throws
                    // InvalidCastException at runtime.
                    return (TPlot)(object)new CategoricalPlotVertical(package.ValueAxisKey, plotVectors, plotSpace, plotAnnotation.Owner, showConfidence);
                }

            case ChartDirection.Horizontal:
                {
                    // Mirrors the vertical branch, with horizontal vector and plot types.
                    var plotVectors = parts.Select(part => PlotVectorHorizontal.Create(package.ValueAxisKey, part, primaryValueAxisVisual, secondaryValueAxisVisual, categoryAxisVisual, plotAnnotation.PlotKind, attributes, horizontalGridlines, verticalGridlines, origoline, valueAxisDefinition.AxisBreaks, plotAnnotation.PlotConfiguration) with { AxisBreakColor = axisBreakColor }).ToImmutableArray();
                    var showConfidence = attributes.GetValueOrDefault("Attribute_Confidence") as bool? ?? false;

                    return (TPlot)(object)new CategoricalPlotHorizontal(package.ValueAxisKey, plotVectors, plotSpace, plotAnnotation.Owner, showConfidence);
                }
        }

        // Reached only for a ChartDirection value that neither case handles.
        throw new NotSupportedException($"ChartDirection {chartDirection}");
    }


    /// <summary>
    /// Adapts a per-node category generator to the per-vector shape BuildPlot expects. The nodes
    /// come from a GroupBy group, which is never empty, so the call to First is safe.
    /// </summary>
    private static (ImmutableArray<Category>, ImmutableArray<CategoricalSpaceSeries>) EgoToVector(IEnumerable<PlotHarvesterPlotNode> nodes, Func<PlotHarvesterPlotNode, Category> generateCategory, SyntaxTreeRenderer syntaxTreeRenderer, ISyntaxPropertyResolver properties)
    {
        var categories = nodes
            .Select((plotNode) => generateCategory(plotNode))
            .ToImmutableArray();

        // Every node in a vector is assumed to share one plot cross, so the series are resolved
        // from the first node only.
        var series = SeriesFromPoint(nodes.First().NodePath, syntaxTreeRenderer, properties).ToImmutableArray();

        return (categories, series);
    }

    // -----------------------------------------------------------------------
    // Small utilities
    // -----------------------------------------------------------------------

    private static CategoricalSpaceSeries SeriesFromFullSeries(SyntaxNodePath<FullSeriesAnnotation> nodePath, SyntaxTreeRenderer syntaxTreeRenderer, ISyntaxPropertyResolver properties)
    {
        // Only the first direct standard-label child becomes the series label. With no such child,
        // the label is the type's default value.
        var seriesLabel = nodePath.GetDirectDescendents<IStandardLabelAnnotation>()
            .Select(x => ChartLabelModule.CreateChartLabel(x, syntaxTreeRenderer, properties))
            .FirstOrDefault();

        return new CategoricalSpaceSeries(seriesLabel);
    }

}
