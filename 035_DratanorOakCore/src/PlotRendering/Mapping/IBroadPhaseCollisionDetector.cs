namespace Dratanor.Oak.Core.PlotRendering.Mapping;

/// <summary>
/// Finds the map elements whose bounds may collide.
/// </summary>
public interface IBroadPhaseCollisionDetector
{
}
