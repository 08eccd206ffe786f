/*
 * Holds the settings of a date axis and turns them into a concrete axis once the data range and
 * drawing space are known. CreateAxis widens the range to granularity boundaries, optionally trims
 * it to workdays, derives a per-day scale and hands everything to a new GanttDateAxis.
 */
using System.Collections.Immutable;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using Dratanor.Data.Localization;
using Dratanor.Dynamic.Settings;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.PlotRendering.Axes;
using Dratanor.Oak.Core.PlotRendering.Modules;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.PlotRendering;

public sealed class DateAxisDefinition
{
    public DateAxisDefinition(
        ISyntaxNodePath nodePath,
        ModableValue<DateTime, AxisValueMode> startDate,
        ModableValue<DateTime, AxisValueMode> endDate,
        ChartLabelDateTemplate labelTemplate,
        DateAxisGranularity granularity,
        DayOfWeek firstDayOfWeek,
        bool weekendBreak,
        WeekdayStateMap map)
    {
        // Only the node path is null-checked; the other arguments are stored as given.
        NodePath = nodePath ?? throw new ArgumentNullException(nameof(nodePath));
        StartDate = startDate;
        EndDate = endDate;
        LabelTemplate = labelTemplate;
        Granularity = granularity;
        FirstDayOfWeek = firstDayOfWeek;
        WeekendBreak = weekendBreak;
        Map = map;
    }

    public ModableValue<DateTime, AxisValueMode> EndDate { get; }

    /// <summary>
    ///     FIRST DAY OF WEEK [SPEC: Language.F3818]
    /// </summary>
    public DayOfWeek FirstDayOfWeek { get; }

    public DateAxisGranularity Granularity { get; }

    public ChartLabelDateTemplate LabelTemplate { get; }

    public WeekdayStateMap Map { get; }

    public ISyntaxNodePath NodePath { get; }

    public ModableValue<DateTime, AxisValueMode> StartDate { get; }

    /// <summary>
    ///     Weekend break [SPEC: Language.A9063]
    /// </summary>
    public bool WeekendBreak { get; }

    public IDateAxis CreateAxis(DateTime minValue, DateTime maxValue, double availableSpace)
    {
        (DateTime min, DateTime max) = DateAxisModule.CalculateMinMaxDatesByGranularity(Granularity, minValue, maxValue, StartDate.Mode, EndDate.Mode, FirstDayOfWeek);

        // With weekend break on, the start moves forward to the next workday start and the end
        // back to the previous workday end according to Map, so the axis neither opens nor closes
        // on a non-working day.
        if (WeekendBreak)
        {
            min = DateAxisModule.GetClosestNextWorkdayStartDate(min, Map);
            max = DateAxisModule.GetClosestPreviousWorkdayEndDate(max, Map);
        }

        // The third argument is the negation of WeekendBreak, so the day count depends on whether
        // the axis skips non-working days.
        var totalDays = DateAxisModule.GetTotalDaysBetween(min, max, !WeekendBreak, Map);

        // Resolution is drawing units per counted day, e.g. 600 units over 30 days gives 20 per
        // day.
        var resolution = availableSpace / totalDays;

        return new GanttDateAxis(NodePath, min, max, resolution, LabelTemplate, Granularity, FirstDayOfWeek, WeekendBreak, Map);
    }
}
