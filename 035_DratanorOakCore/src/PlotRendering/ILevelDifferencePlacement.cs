namespace Dratanor.Oak.Core.PlotRendering;

/// <summary>
/// Where the bracket of a level difference is drawn: near or far from the plot, or after a
/// category.
/// </summary>
public interface ILevelDifferencePlacement : IEquatable<ILevelDifferencePlacement>
{
}
