/*
 * Finds the first clipping-axis annotation under the harvested plot nodes and turns it into a
 * ClippingAxisStyle. One overload can take only an annotation whose value axis key matches. The
 * style's z-order, fill, line and line thickness come from the syntax package result, and the
 * style keeps the annotation's marker flag and node path. With no matching annotation the result
 * is ClippingAxisStyle.None.
 */
using Dratanor.Foundation;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.PlotRendering;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Properties;
using Grunt.Chromatics;

namespace Dratanor.Oak.Core.Processes.PlotHarvest.Modules;

public static class ClippingModule
{
    public static ClippingAxisStyle HarvestClippingAxes(IEnumerable<PlotHarvesterPlotNode> plotNodes, ISyntaxPackageResult syntaxPackageResult)
    {
        // Annotations are searched in plot-node order and then in descendant order, and only the
        // first one found is used.
        var plotNode = plotNodes
            .SelectMany(plotNode => { return plotNode.NodePath.GetDescendents<ClippingAxisSyntaxAnnotation>(); })
            .FirstOrDefault();

        return plotNode?.Pipe(x => ResolveClippedAxisStyle(x, syntaxPackageResult)) ?? ClippingAxisStyle.None;
    }

    public static ClippingAxisStyle HarvestClippingAxes(IEnumerable<PlotHarvesterPlotNode> plotNodes, ISyntaxPackageResult syntaxPackageResult, ValueAxisKey valueAxisKey)
    {
        var plotNode = plotNodes
            .SelectMany(plotNode => { return plotNode.NodePath.GetDescendents<ClippingAxisSyntaxAnnotation>(); })
            .FirstOrDefault(x => x.Annotation.ValueAxisKey == valueAxisKey);

        return plotNode?.Pipe(x => ResolveClippedAxisStyle(x, syntaxPackageResult)) ?? ClippingAxisStyle.None;
    }

    private static ClippingAxisStyle ResolveClippedAxisStyle(SyntaxNodePath<ClippingAxisSyntaxAnnotation> nodePath, ISyntaxPackageResult properties)
    {
        // All four values are looked up against this annotation's node path.
        var zOrder = properties.ResolveValue<int, ZOrderProperty>(nodePath);
        var fill = properties.ResolveValue<Color, FillProperty>(nodePath);
        var line = properties.ResolveValue<Dratanor.Elements.Primitives.Line, LineProperty>(nodePath);
        var lineThickness = properties.ResolveValue<double, LineThicknessProperty>(nodePath);

        return new ClippingAxisStyle(fill, lineThickness, line, zOrder, nodePath.Annotation.ShowMarker, nodePath);
    }
}
