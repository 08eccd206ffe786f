namespace Dratanor.Oak.Core.SyntaxStructure.Annotations;

/// <summary>
/// A series or stacklet of a waterfall plot, above or below its sum line.
/// </summary>
public interface IWaterfallPlotSeriesAnnotation : ISyntaxNodeAnnotation
{
    bool AboveSumLine { get; }
}
