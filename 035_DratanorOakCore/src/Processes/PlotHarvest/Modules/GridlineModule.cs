/*
 * Builds GridlineVisual objects for one plot from gridline, category-axis and origo-line
 * annotations in a syntax tree. Each public method searches only the root node's direct
 * descendants for its annotation type. It keeps the annotations whose Producer is the very same
 * object, by reference, as the plot annotation's Producer. It then passes the single match to
 * CreateGridlineVisual, which resolves thickness, fill color, line and z-order for that node.
 */
using System.Linq;
using Dratanor.Elements.Primitives;
using Dratanor.Oak.Core.PlotRendering;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Properties;
using Grunt.Chromatics;

namespace Dratanor.Oak.Core.Processes.PlotHarvest.Modules;

public static class GridlineModule
{
    public static GridlineVisual? HarvestGridlineVisuals(IPlotSyntaxAnnotation plotAnnotation, ISyntaxPackageResult packageResult, ChartDirection chartDirection)
    {
        // SingleOrDefault gives null when nothing matches, so the method returns null, and it
        // throws when two gridline annotations share both producer and direction.
        var nodePath = new SyntaxNodePath(packageResult.SyntaxTree.RootNode)
            .GetDirectDescendents<GridlineAnnotation>()
            .Where(x => ReferenceEquals(x.Annotation.Producer, plotAnnotation.Producer) && x.Annotation.ChartDirection == chartDirection)
            .SingleOrDefault();

        return nodePath == null ? null : CreateGridlineVisual(nodePath, packageResult);
    }

    public static GridlineVisual? HarvestCategoryAxisLineVisual(IPlotSyntaxAnnotation plotAnnotation, ISyntaxPackageResult packageResult)
    {
        var nodePath = new SyntaxNodePath(packageResult.SyntaxTree.RootNode)
            .GetDirectDescendents<CategoryAxisAnnotation>()
            .Where(x => ReferenceEquals(x.Annotation.Producer, plotAnnotation.Producer))
            .SingleOrDefault();

        return nodePath == null ? null : CreateGridlineVisual(nodePath, packageResult);
    }

    public static GridlineVisual? HarvestOrigoLineVisual(IPlotSyntaxAnnotation plotAnnotation, ISyntaxPackageResult packageResult, ChartDirection direction)
    {
        var nodePath = new SyntaxNodePath(packageResult.SyntaxTree.RootNode)
            .GetDirectDescendents<OrigoLineAnnotation>()
            .Where(x => ReferenceEquals(x.Annotation.Producer, plotAnnotation.Producer) && x.Annotation.Direction == direction)
            .SingleOrDefault();

        return nodePath == null ? null : CreateGridlineVisual(nodePath, packageResult);
    }

    /// <summary>
    /// The parameter named properties is the same package result the harvest methods pass in, and
    /// every property value is resolved against the given node path.
    /// </summary>
    private static GridlineVisual CreateGridlineVisual(ISyntaxNodePath nodePath, ISyntaxPackageResult properties)
    {
        var thickness = properties.ResolveValue<double, LineThicknessProperty>(nodePath);
        var color = properties.ResolveValue<Color, FillProperty>(nodePath);
        var outline = properties.ResolveValue<Line, LineProperty>(nodePath);
        var zOrder = properties.ResolveValue<int, ZOrderProperty>(nodePath);

        return new GridlineVisual(nodePath, thickness, color, outline, zOrder);
    }
}
