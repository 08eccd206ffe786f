namespace Dratanor.Oak.Core.PlotRendering;

/// <summary>
/// An <see cref="ILevelDifferencePlacement"/> resolved to the indices of the rendered plot.
/// </summary>
public interface ILevelDifferencePlacementUI
{
}
