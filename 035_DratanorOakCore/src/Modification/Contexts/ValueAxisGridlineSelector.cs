/*
 * Decides whether a gridline node belongs to a value axis by looking at the plots in the whole
 * tree. It collects every plot-annotated descendant of the root. If any of them is a scatter plot,
 * every gridline is accepted; otherwise the plot sharing the gridline's Producer supplies the
 * chart direction that the gridline must match.
 */
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using System.Linq;
namespace Dratanor.Oak.Core.Modification.Contexts
{
    public sealed class ValueAxisGridlineSelector : ISyntaxNodeSelector
    {
        public ValueAxisGridlineSelector()
        {
        }
        public bool Accepts(ISyntaxNodePath path, ISyntaxAmbientContext ambientContext, ISyntaxPropertyResolver propertyResolver)
        {
            if (!(path.Current.Annotation is GridlineAnnotation gridlineAnnotation))
                return false;
            var plotAnnotationPaths = path.GetRoot().GetDescendents<IPlotSyntaxAnnotation>();
            // A scatter plot skips the direction check, so in a tree containing one, gridlines in
            // either direction pass.
            if (plotAnnotationPaths.Any(x => x.Annotation is ScatterPlotSyntaxAnnotation))
                return true;
            // Producer is compared with == and the first matching plot wins; a gridline with no
            // producing plot is rejected.
            var matchingPlotAnnotationPath = plotAnnotationPaths.FirstOrDefault(x => x.Annotation.Producer == path.Current.Annotation.Producer);
            if (matchingPlotAnnotationPath == null)
                return false;
            var chartDirection = matchingPlotAnnotationPath.GetChartDirection();
            return gridlineAnnotation.ChartDirection == chartDirection;
        }
    }
}
