namespace Dratanor.Oak.Core.PlotRendering;

/// <summary>
/// A series of a plot vector, drawn in the space <typeparamref name="TSpace"/>.
/// </summary>
public interface ISeries<TSpace> where TSpace : IPlotSpaceDefinition
{
}
