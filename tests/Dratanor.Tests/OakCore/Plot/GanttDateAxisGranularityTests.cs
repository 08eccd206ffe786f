/*
 * Checks how Gantt date-axis granularity is resolved. The separator and shade processes pick which
 * shown levels get separators or shading when those choices are automatic, active levels are
 * listed in order, and two axis helpers round an automatic range to the same dates. Every level
 * starts with Separator and Shade on, so any false in a result was set by the process under test.
 */
using Dratanor.Dynamic.Settings;
using Dratanor.Oak.Core.PlotRendering.Components;
using Dratanor.Oak.Core.PlotRendering.Modules;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.Processes.PageObjectProcesses;
using Xunit;

namespace Dratanor.Tests.OakCore.Plot;

public sealed class GanttDateAxisGranularityTests
{
    private static DateAxisGranularityLevel Shown => new(Show: true, Separator: true, Shade: true);

    /// <summary>
    /// Hidden differs from Shown only in Show, so hidden levels also start with separator and shade
    /// on.
    /// </summary>
    private static DateAxisGranularityLevel Hidden => new(Show: false, Separator: true, Shade: true);

    /// <summary>
    /// The last flag fills both trailing automatic settings; the tests read one of them back as
    /// AutomaticSeparators.
    /// </summary>
    private static DateAxisGranularity Levels(bool days, bool weeks, bool months, bool quarters, bool years, bool automatic = false) =>
        new(days ? Shown : Hidden, weeks ? Shown : Hidden, months ? Shown : Hidden, quarters ? Shown : Hidden, years ? Shown : Hidden, automatic, automatic);

    [Fact]
    public void Automatic_separators_divide_the_second_and_third_shown_levels_above_days()
    {
        var result = new SetGanttAxisGranularitySeparatorAutoProcess(true).Resolve(Levels(days: true, weeks: true, months: true, quarters: false, years: true));

        Assert.True(result.AutomaticSeparators);
        // Shown levels above days are weeks, months and years, so months and years, the second and
        // third, keep separators. Weeks and the hidden quarters lose theirs, and days gets none.
        Assert.Equal([false, false, true, false, true],
            [result.Days.Separator, result.Weeks.Separator, result.Months.Separator, result.Quarters.Separator, result.Years.Separator]);
    }

    [Fact]
    public void A_refresh_leaves_manual_separators_alone_and_recomputes_automatic_ones()
    {
        var manual = Levels(days: false, weeks: true, months: true, quarters: false, years: false);
        var automatic = manual with { AutomaticSeparators = true };

        // Without the argument, the process returns the very same instance when separators are
        // manual.
        Assert.Same(manual, new SetGanttAxisGranularitySeparatorAutoProcess().Resolve(manual));
        var refreshed = new SetGanttAxisGranularitySeparatorAutoProcess().Resolve(automatic);
        // With only weeks and months shown, months is the second shown level above days and takes
        // the separator.
        Assert.Equal([false, true], [refreshed.Weeks.Separator, refreshed.Months.Separator]);
    }

    /// <summary>
    /// Days is always shown. Weeks is shaded when shown, else months, and nothing is shaded when
    /// neither is shown, since quarters and years stay hidden.
    /// </summary>
    [Theory]
    [InlineData(true, true, true, "Weeks")]
    [InlineData(true, false, true, "Months")]
    [InlineData(true, false, false, "None")]
    public void Automatic_shading_falls_on_the_smallest_shown_level_above_days(bool days, bool weeks, bool months, string shaded)
    {
        var result = new SetGanttAxisGranularityShadeAutoProcess(true).Resolve(Levels(days, weeks, months, quarters: false, years: false));

        Assert.Equal(shaded == "Weeks", result.Weeks.Shade);
        Assert.Equal(shaded == "Months", result.Months.Shade);
        // Days is never shaded, even though its level starts with Shade on.
        Assert.False(result.Days.Shade);
    }

    [Fact]
    public void The_active_levels_are_listed_from_finest_to_coarsest()
    {
        Assert.Equal([GranularityLevel.Days, GranularityLevel.Quarters, GranularityLevel.Years],
            Levels(days: true, weeks: false, months: false, quarters: true, years: true).GetActiveLevels());
    }

    [Fact]
    public void An_automatic_axis_end_gets_its_extra_day_from_the_last_date()
    {
        var levels = Levels(days: true, weeks: false, months: true, quarters: false, years: false);
        var range = DateAxisResources.CalculateMinMaxDatesByGranularity(levels,
            new DateTime(2024, 3, 1), new DateTime(2024, 3, 20), AxisValueMode.Automatic, AxisValueMode.Automatic, DayOfWeek.Monday);
        // The axis a Gantt chart draws (DateAxisDefinition) rounds through DateAxisModule.
        var drawn = DateAxisModule.CalculateMinMaxDatesByGranularity(levels,
            new DateTime(2024, 3, 1), new DateTime(2024, 3, 20), AxisValueMode.Automatic, AxisValueMode.Automatic, DayOfWeek.Monday);

        // With both ends automatic, the start stays on the first date and the end moves one day
        // past the last date.
        Assert.Equal((new DateTime(2024, 3, 1), new DateTime(2024, 3, 21)), range);
        // Both helpers must round alike, or the drawn axis would end on a different day than the
        // computed range.
        Assert.Equal(range, drawn);
    }
}
