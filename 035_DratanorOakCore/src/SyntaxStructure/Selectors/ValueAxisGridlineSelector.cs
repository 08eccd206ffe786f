namespace Dratanor.Oak.Core.SyntaxStructure.Selectors;

using Plotting;
using SyntaxStructure.Annotations;
using SyntaxStructure.Modules; 

/// <summary>
/// Matches a gridline when the plot that produced it runs in the same chart direction as the
/// gridline.
/// </summary>
public sealed class ValueAxisGridlineSelector : ISyntaxNodeSelector
{
    public ValueAxisGridlineSelector()
    {
    }

    public bool Accepts(ISyntaxNodePath path, ISyntaxAmbientContext ambientContext, ISyntaxPropertyResolver propertyResolver)
    {
        if (path.Current.Annotation is not GridlineAnnotation gridlineAnnotation)
        {
            return false;
        }

        var candidates = path
            .GetRoot()
            .GetDescendents<IPlotSyntaxAnnotation>();

        // The scatter plot does not need to know about the chart direction as the direction does not change. The gridline annotation will still have Column chart direction
        if (candidates.Any(o => o.Annotation is ScatterPlotSyntaxAnnotation))
        {
            return true;
        }

        // The plot that produced the gridline is found by comparing producers; a gridline with no
        // such plot is rejected.
        var candidate = candidates.FirstOrDefault(o => o.Annotation.Producer == path.Current.Annotation.Producer);

        if (candidate is null)
        {
            return false;
        }

        return candidate.GetChartDirection() == gridlineAnnotation.ChartDirection;
    }
}
