namespace Dratanor.Oak.Core.PlotRendering.Mapping;

/// <summary>
/// Decides whether two map elements really collide, primitive by primitive.
/// </summary>
public interface IPreciseCollisionDetector
{
}
