using Dratanor.Foundation;
using Dratanor.Library.Extensions;
using Dratanor.Oak.Core.Chart.Modules;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.PlotRendering;

namespace Dratanor.Oak.Core.Modules;

/// <summary>
/// This module contains constructs to make decisions on DateCategoryAxis
/// </summary>
public static class DateCategoryAxisModule
{
    /// <summary>
    /// Returns if all dates fall on the same day of the month.<br/>
    /// When the first date is the last day of its month, all dates have to be the last day of their month.
    /// </summary>
    public static bool AreSameDiscretizationDay(IEnumerable<DateTime> dates)
    {
        // An empty set does not count as sharing a day.
        if (!dates.Any()) return false;
        var first = dates.First();
        // Month ends are matched by position rather than by number, so the 28th, 30th and 31st can
        // all count as the same day.
        if (first.IsLastDayOfMonth())
        {
            foreach (var date in dates)
            {
                if (!date.IsLastDayOfMonth()) return false;
            }
        }
        else
        {
            foreach (var date in dates)
            {
                if (date.Day != first.Day) return false;
            }
        }

        return true;
    }


    /// <summary>
    /// A distinction is made between three cases, year,month,day.<br/>
    /// Year is when the dates contain no duplicate years and all share the same month and day<br/>
    /// Months are determined if the dates do not contain duplicate months and the days are the same day or last day<br/>
    /// Day is determined otherwise
    /// </summary>
    public static DateAxisLevel DetermineDiscretizationLevel(IEnumerable<DateTime> dates)
    {
        // An empty set falls back to Year.
        if (!dates.Any()) return DateAxisLevel.Year;
        var first = dates.First();
        // Year needs one date per year, all on the same month and day as the first date.
        if (!dates.Select(static x => x.Year).ContainsDuplicates() && dates.All(x => x.Month == first.Month && x.Day == first.Day))
            return DateAxisLevel.Year;
        // Month needs one date per (year, month) pair and a common day of the month or month end.
        if (!dates.Select(static x => (x.Year, x.Month)).ContainsDuplicates() && AreSameDiscretizationDay(dates))
            return DateAxisLevel.Month;
        return DateAxisLevel.Day;
    }

    public static DateAxisLevel? DetermineLargestPointOfPeriodLevel(IEnumerable<DateTime> dates,
                                                                    IDateCategoryAxisGranularity granularity,
                                                                    bool requiresDiscretization)
    {
        // The nullable cast lets ExclusiveOrDefault return null instead of a default (0, 0) tuple,
        // so HasValue depends only on what the distinct (month, day) pairs produce.
        var hasDateOfYear = dates.Select(x => ((int Month, int Day)?)(x.Month, x.Day))
                                 .Distinct()
                                 .ExclusiveOrDefault()
                                 .HasValue;
        // Levels are tried from largest to smallest, so a date set that fits a yearly point wins
        // over a monthly one.
        if (hasDateOfYear && IsDateOfYearAllowed(granularity, requiresDiscretization))
            return DateAxisLevel.Year;

        if (AreSameDiscretizationDay(dates) && DateOfMonthIsAllowed(granularity, requiresDiscretization))
            return DateAxisLevel.Month;

        // When discretization is required, all three checks return false, so the result is always
        // null.
        if (DayIsAllowed(granularity, requiresDiscretization)) return DateAxisLevel.Day;

        return null;
    }

    public static DateAxisAlignment GetAlignment(IEnumerable<DateTime> dates,
                                                 IDateCategoryAxisGranularity granularity,
                                                 bool requiresDiscretization)
    {
        // This is null whenever discretization is required, so those charts always get periodical
        // alignment below.
        var pointOfPeriod = DetermineLargestPointOfPeriodLevel(dates, granularity, requiresDiscretization);
        var discretizationLevel = requiresDiscretization ? DetermineDiscretizationLevel(dates) : null;

        if (pointOfPeriod != null && dates.Any())
        {
            // The first date anchors the point within each period.
            return new(discretizationLevel, new PointOfPeriodAlignmentStrategy(pointOfPeriod, dates.First()));
        }

        return new(discretizationLevel, new PeriodicalAlignmentStrategy());
    }

    /// <summary>
    /// If all the levels specified in the chart are continuous, it does NOT require discretization and vice versa
    /// </summary>
    public static bool RequiresDiscretization(IPlotDefinition plotDefinition) => !plotDefinition.IsContinuous();

    private static bool DateOfMonthIsAllowed(IDateCategoryAxisGranularity granularity, bool requiresDiscretization)
    {
        // A point-of-period alignment is only offered on axes that stay continuous.
        if (requiresDiscretization)
            return false;
        // Legacy granularity never gets a day-of-month point. Year is still allowed for it in
        // IsDateOfYearAllowed.
        if (granularity is LegacyDateCategoryAxisGranularity)
            return false;

        // A granularity that is not manual places no restriction.
        if (granularity is not ManualDateCategoryAxisGranularity { Days: var days, Months: var months })
            return true;

        // Manual granularity must select months without days.
        if (!days && months)
            return true;
        return false;
    }

    private static bool DayIsAllowed(IDateCategoryAxisGranularity granularity, bool requiresDiscretization)
    {
        if (requiresDiscretization)
            return false;

        if (granularity is LegacyDateCategoryAxisGranularity)
            return false;

        if (granularity is not ManualDateCategoryAxisGranularity { Days: var days })
            return true;

        if (days)
            return true;
        return false;
    }

    private static bool IsDateOfYearAllowed(IDateCategoryAxisGranularity granularity, bool requiresDiscretization)
    {
        if (requiresDiscretization)
            return false;

        // Only manual granularity can rule out the yearly point, and only when it selects
        // something other than years alone.
        if (granularity is not ManualDateCategoryAxisGranularity { Days: var days, Months: var months, Years: var years })
            return true;

        if (!days && !months && years)
            return true;
        return false;
    }
}
