/*
 * Direction an arc sweeps: clockwise or counterclockwise.
 */
namespace Dratanor.Elements.VectorPath
{
    public enum SweepDirection
    {
        Clockwise,
        Counterclockwise
    }
}
