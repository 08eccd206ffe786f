/*
 * Builds a chart element for a syntax node from the resolved fill and a supplied set of plots.
 * Unlike the annotation-typed renderers, it takes no annotation or child renderer, and it reads
 * the overflow flag from the node's own annotation.
 */
using System.Collections.Immutable;
using Dratanor.Elements;
using Dratanor.Elements.Primitives;
using Dratanor.Oak.Core.Elements;
using Dratanor.Oak.Core.PlotRendering;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Properties;
using Grunt.Chromatics;

namespace Dratanor.Oak.Core.Modification.Renderers;

public sealed class ChartObjectSyntaxRenderer{
    public static Element? Render(ISyntaxNodePath path, ISyntaxPropertyResolver properties, ImmutableArray<IPlot> plots){
        var fill = properties.ResolveValue<Color, FillProperty>(path);
        // Overflow stays off unless the current node's annotation is a ChartAnnotation; any other
        // annotation falls back to false.
        var allowOverflow = false;
        if (path.Current.Annotation is ChartAnnotation chartAnnotation){
            allowOverflow = chartAnnotation.AllowOverflow;
        }
        return ChartElement.Create(path).WithBackgroundColor(fill).WithAllowOverflow(allowOverflow).WithPlots(plots);
    }
}
