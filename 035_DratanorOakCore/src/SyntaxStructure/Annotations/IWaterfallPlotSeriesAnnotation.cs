namespace Dratanor.Oak.Core.SyntaxStructure.Annotations;

/// <summary>
/// A series or stacklet of a waterfall plot: a plot series whose data can mark a sum.
/// </summary>
public interface IWaterfallPlotSeriesAnnotation : IPlotSeriesAnnotation
{
}
