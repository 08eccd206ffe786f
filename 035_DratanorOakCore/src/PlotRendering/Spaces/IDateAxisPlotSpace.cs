/*
 * A plot space built on a date axis. It exposes auxiliary spacing, the chart direction as a
 * vector, interval lists for each DateAxisLevel, and clipped positions for dates.
 */
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.PlotRendering.Axes;
using static Dratanor.Oak.Core.PlotRendering.Modules.DateAxisModule;

namespace Dratanor.Oak.Core.PlotRendering.Spaces;

public interface IDateAxisPlotSpace : IPlotSpace
{
    AuxiliarySpacing AuxiliarySpacing { get; }

    Vector ChartDirection { get; }

    IDateAxis DateAxis { get; }

    IEnumerable<Interval> LevelIntervals(DateAxisLevel level);

    ClippedPosition ValueClippedPosition(DateTime value);
}
