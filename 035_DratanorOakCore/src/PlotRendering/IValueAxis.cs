/*
 * A numeric axis with a min and max, a major tick, a resolution and an optional break.
 * WithResolution returns an axis for a different resolution.
 */
using Dratanor.Library.Geometry;

namespace Dratanor.Oak.Core.PlotRendering;

public interface IValueAxis : IMajorTickAxis
{
    AxisBreak? AxisBreak { get; }

    double MajorTick { get; }

    double MaxValue { get; }

    double MinValue { get; }

    double Resolution { get; }

    IValueAxis WithResolution(double resolution);
}
