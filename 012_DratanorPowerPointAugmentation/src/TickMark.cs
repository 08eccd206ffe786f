/*
 * Axis tick mark kinds with fixed, non-sequential integer values, so only the listed integers map
 * to named members.
 */
namespace Dratanor.PowerPoint.Augmentation
{
    public enum TickMark
    {
        TickMarkCross = 4,
        TickMarkInside = 2,
        TickMarkNone = -4142,
        TickMarkOutside = 3
    }
}
