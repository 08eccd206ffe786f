using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;

namespace Dratanor.Oak.Core.SyntaxStructure.Selectors;

/// <summary>
/// Selector that selects any plot of the specific <see cref="PlotKind"/>.
/// </summary>
public class PlotKindSelector
    : ISyntaxNodeSelector
{
    private readonly PlotKind _plotKind;

    /// <summary>
    /// Matches plots of any of the four 100 percent stacked kinds.
    /// </summary>
    public static ISyntaxNodeSelector Any100()
    {
        return Any(PlotKind.Mekko100,
            PlotKind.Stacked100AreaPlot,
            PlotKind.Stacked100Bar,
            PlotKind.Stacked100Column);
    }

    public static ISyntaxNodeSelector Any(
        params IEnumerable<PlotKind> plotKinds)
    {
        // Each kind becomes its own selector, and a node matching any one of them is accepted.
        return AnySelector.Create(plotKinds.Select(x => new PlotKindSelector(x)));
    }

    public PlotKindSelector(PlotKind plotKind)
    {
        _plotKind = plotKind;
    }

    /// <summary>
    /// Accepts any match where the annotation is an <see cref="IPlotSyntaxAnnotation"/> or a
    /// <see cref="PlotCrossAnnotation"/> with the specific plot kind.
    /// </summary>
    /// <returns>A value indicating whether the node is accepted by the selector.</returns>
    public bool Accepts(ISyntaxNodePath path, ISyntaxAmbientContext ambientContext, ISyntaxPropertyResolver propertyResolver)
    {
        // A plot annotation of another kind falls through to the plot cross check, and does not
        // match there either.
        if ((path.Current.Annotation as IPlotSyntaxAnnotation)?.PlotKind == _plotKind)
        {
            return true;
        }

        if (path.Current.Annotation is PlotCrossAnnotation annotation)
            return annotation.PlotKind == _plotKind;
        return false;
    }
}
