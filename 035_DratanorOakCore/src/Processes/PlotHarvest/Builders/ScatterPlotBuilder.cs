/*
 * Turns a scatter plot harvest package into an IPlot. Build checks the annotation type and creates
 * one property resolver. It then harvests only the first plot node into a ValueSpaceVector, and
 * passes along the first cross node, if there is one, for auxiliary shapes. HarvestNode gathers
 * axis pairs, gridline and origin-line visuals and clipping axes for both directions, then walks
 * the series annotations beneath the node. Each series collects its direct scatter data point
 * children through HarvestDataPoint, which parses x and y from text and takes a style from the
 * point's graphics child or from a red fallback. The axis definitions come straight from the
 * annotation's axis configurations and do not depend on the harvested nodes.
 */
using Dratanor.Data.Infrastructure;
using Dratanor.Elements;
using Dratanor.Foundation;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.PlotRendering;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.Processes.PlotHarvest.Modules;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Properties;
using System.Collections.Immutable;
using System.Text.Json;

namespace Dratanor.Oak.Core.Processes.PlotHarvest.Builders;

public static class ScatterPlotBuilder
{
    /// <summary>
    /// The vertical and horizontal parts are harvested separately, each keyed by its own axis
    /// configuration's key. Both clipping axes are built from this single plot node alone. The
    /// result is tagged PlotKind.Scatter, gets 0 as its fourth argument and carries an empty
    /// axis-break array.
    /// </summary>
    private static ValueSpaceVector HarvestNode(
        ScatterPlotSyntaxAnnotation annotation,
        PlotHarvesterPlotNode plotNode,
        PlotHarvesterCrossNode? crossNode,
        ISyntaxPackageResult packageResult,
        SyntaxPropertyResolver properties,
        SyntaxTreeRenderer renderer)
    {
        var (verticalAxis, verticalDiverseAxis) = ValueAxisModule.HarvestValueAxisPair(annotation.VerticalValueAxisConfiguration.ValueAxisKey, packageResult, renderer);
        var (horizontalAxis, horizontalDiverseAxis) = ValueAxisModule.HarvestValueAxisPair(annotation.HorizontalValueAxisConfiguration.ValueAxisKey, packageResult, renderer);

        var gridlineX = GridlineModule.HarvestGridlineVisuals(annotation, packageResult, ChartDirection.Horizontal);
        var gridlineY = GridlineModule.HarvestGridlineVisuals(annotation, packageResult, ChartDirection.Vertical);
        var origoX = GridlineModule.HarvestOrigoLineVisual(annotation, packageResult, ChartDirection.Horizontal);
        var origoY = GridlineModule.HarvestOrigoLineVisual(annotation, packageResult, ChartDirection.Vertical);

        var horizontalClippingAxis = ClippingModule.HarvestClippingAxes([plotNode], packageResult, annotation.HorizontalValueAxisConfiguration.ValueAxisKey);
        var verticalClippingAxis = ClippingModule.HarvestClippingAxes([plotNode], packageResult, annotation.VerticalValueAxisConfiguration.ValueAxisKey);

        // Every series annotation below the node, not only its direct children, becomes one
        // ValueSpaceSeries, in the order the path yields them.
        var valueSpaceSeries = plotNode.NodePath.GetDescendents<PlotSeriesAnnotation>().Select(x => HarvestSeriesNode(x, packageResult, properties, renderer)).ToImmutableArray();
        var plotAuxiliaryShapes = AuxiliaryShapeModule.HarvestAuxiliaryShapes(renderer, properties, crossNode);

        return new ValueSpaceVector(
            valueSpaceSeries,
            plotAuxiliaryShapes,
            PlotKind.Scatter,
            0,
            verticalAxis,
            verticalDiverseAxis,
            horizontalAxis,
            horizontalDiverseAxis,
            gridlineX, gridlineY, origoX, origoY, horizontalClippingAxis, verticalClippingAxis, ImmutableArray<ModableAxisBreak>.Empty);
    }

    /// <summary>
    /// Only direct children that are scatter data points become points, so data point annotations
    /// nested deeper under this series are not collected here.
    /// </summary>
    private static ValueSpaceSeries HarvestSeriesNode(
       SyntaxNodePath<PlotSeriesAnnotation> nodePath,
       ISyntaxPackageResult packageResult,
       SyntaxPropertyResolver properties,
       SyntaxTreeRenderer renderer)
    {
        var plotDataPoints = nodePath.GetDirectDescendents<ScatterDataPointAnnotation>()
            .Select(x => HarvestDataPoint(x, packageResult, properties, renderer))
            .ToImmutableArray();
        return new ValueSpaceSeries(plotDataPoints);
    }

    private static PlotDataPoint2 HarvestDataPoint(
        SyntaxNodePath<ScatterDataPointAnnotation> nodePath,
        ISyntaxPackageResult packageResult,
        SyntaxPropertyResolver properties,
        SyntaxTreeRenderer renderer)
    {
        var pointerX = nodePath.Annotation.PointerX;
        var pointerY = nodePath.Annotation.PointerY;

        // x and y are read from the data values that the annotation's two pointers select, and
        // ParseValue may turn either one into null. z is the node's own numeric data value, and it
        // is null when none resolves.
        var xValue = packageResult.GetDataValue(nodePath, pointerX).Pipe(ParseValue);
        var yValue = packageResult.GetDataValue(nodePath, pointerY).Pipe(ParseValue);

        var zValue = packageResult.GetDataValueAsNumber(nodePath).PipeNullable(x => x.Value);

        var plotShapeNode = nodePath.GetDirectDescendents<PlotSeriesGraphicsAnnotation>().ExclusiveOrDefault();
        // Without a graphics child the point gets a red fill, a transparent border, zero border
        // thickness and z-order 0. With one, HarvestStyle resolves all four values from
        // properties.
        var elementStyle = plotShapeNode == null ? new ScatterPlotElementStyle(global::Grunt.Chromatics.Colors.Red, global::Grunt.Chromatics.Colors.Transparent, 0, 0) : plotShapeNode.Pipe(path => HarvestStyle(path, packageResult));

        var plotLabel = ChartLabelModule.HarvestSeriesLabel(nodePath, renderer, properties, SeriesLabelType.ScatterPoint);

        return new PlotDataPoint2(nodePath, xValue, yValue, zValue, elementStyle, plotLabel);
    }

    /// <summary>
    /// The four resolved values are passed to the constructor in the order fill, border color,
    /// border thickness, z-order, which is the same argument order the fallback style uses.
    /// </summary>
    private static ScatterPlotElementStyle HarvestStyle(SyntaxNodePath<PlotSeriesGraphicsAnnotation> nodePath, ISyntaxPackageResult packageResult)
    {
        var zOrder = packageResult.ResolveValue<int, ZOrderProperty>(nodePath);
        var fillColor = packageResult.ResolveValue<global::Grunt.Chromatics.Color, FillProperty>(nodePath);
        var borderColor = packageResult.ResolveValue<global::Grunt.Chromatics.Color, BorderColorProperty>(nodePath);
        var borderThickness = packageResult.ResolveValue<double, BorderThicknessProperty>(nodePath);

        return new ScatterPlotElementStyle(fillColor, borderColor, borderThickness, zOrder);
    }

    /// <summary>
    /// A value counts only when the text is a single inline number run holding a finite double.
    /// Null text, any other inline content, NaN or an infinity all yield null, so for example a NaN
    /// number run gives null rather than NaN.
    /// </summary>
    private static double? ParseValue(Text? text)
    {
        return text is not null && text.IsSingleInline(out NumberRun? numberRun) && double.IsFinite(numberRun.Number.Value) ? numberRun.Number.Value : default(double?);
    }

    public static IPlot Build(PlotHarvesterPlotPackage harvestPackage, ISyntaxPackageResult packageResult, SyntaxTreeRenderer renderer)
    {
        // Any other annotation type stops the build with NotSupportedException, and the message
        // names the received annotation.
        if (harvestPackage.PlotAnnotation is not ScatterPlotSyntaxAnnotation annotation) throw new NotSupportedException($"{typeof(ScatterPlotBuilder)} only supports {typeof(ScatterPlotSyntaxAnnotation)}. Got {harvestPackage.PlotAnnotation}");

        var properties = SyntaxPropertyResolver.From(packageResult);
        // The cross node is null when the package has none, and any cross nodes after the first
        // are not used.
        var crossNode = harvestPackage.PlotCrossNodes.FirstOrDefault();

        // Take(1) limits harvesting to the first plot node. An empty Nodes collection produces an
        // empty vector array rather than an error.
        var valueSpaceVectors = harvestPackage.Nodes.Take(1)
            .Select(x => HarvestNode(annotation, x, crossNode, packageResult, properties, renderer)).ToImmutableArray();
        var verticalAxis = ValueAxisModule.CreateValueAxisDefinition(annotation.VerticalValueAxisConfiguration);
        var horizontalAxis = ValueAxisModule.CreateValueAxisDefinition(annotation.HorizontalValueAxisConfiguration);

        return new ScatterPlot(valueSpaceVectors, new ValueSpaceDefinition(verticalAxis, horizontalAxis), annotation.Owner, annotation.SizeFactor);
    }
}
