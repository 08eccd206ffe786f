/*
 * Immutable extent of one category on the axis: start and end edges plus a position.
 */
namespace Dratanor.Oak.Core.PlotRendering
{
    public struct CategoryPosition(double position, double start, double end)
    {
        public double End { get; } = end;
        public double Position { get; } = position;
        public double Start { get; } = start;
    }
}
