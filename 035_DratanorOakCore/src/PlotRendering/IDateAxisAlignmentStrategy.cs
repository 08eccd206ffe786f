namespace Dratanor.Oak.Core.PlotRendering;

/// <summary>
/// How the dates of a date category axis are aligned: evenly to period boundaries, or to one point
/// of each period.
/// </summary>
public interface IDateAxisAlignmentStrategy
{
}
