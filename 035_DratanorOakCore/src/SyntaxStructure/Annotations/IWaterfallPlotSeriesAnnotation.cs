namespace Dratanor.Oak.Core.SyntaxStructure.Annotations;

/// <summary>
/// A series or stacklet of a waterfall plot: a node whose data can mark a sum.
/// </summary>
public interface IWaterfallPlotSeriesAnnotation : ISyntaxNodeAnnotation
{
}
