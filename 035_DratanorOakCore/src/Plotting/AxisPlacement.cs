/*
 * Places an axis either outside or at the origin (Origo).
 */
namespace Dratanor.Oak.Core.Plotting;

public enum AxisPlacement
{
    Outside,

    Origo,
}
