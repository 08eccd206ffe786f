/*
 * Immutable value holding a label slot's start, center and end; the constructor stores them
 * without checking their order.
 */
using Dratanor.Library.Geometry;

namespace Dratanor.Oak.Core.PlotRendering;

public struct LabelSlot
{
    public LabelSlot(double start, double center, double end)
    {
        Start = start;
        Center = center;
        End = end;
    }

    public double Center { get; }

    public double End { get; }

    public double Start { get; }
}
