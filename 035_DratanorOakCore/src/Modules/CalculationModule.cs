using System.Collections.Immutable;
using Dratanor.Data.Infrastructure;
using Dratanor.Library;
using Dratanor.Library.Extensions;
using Dratanor.Oak.Core.Plotting;
namespace Dratanor.Oak.Core.Modules;

/// <summary>
/// This module contains functions that perform general calculations.
/// </summary>
public static class CalculationModule
{
    /// <summary>
    /// Returns the fill level for bars with the provided values. Every bar lower than the level is raised to it, so that
    /// the bars add up to the target total. Given the example of 4,10,30 and a target total of 100, the method returns
    /// 33.33, because 33.33 + 33.33 + 33.33 adds up to 100.
    ///
    /// If the values already reach the target total, 0 is returned.
    /// </summary>
    public static double CalculateFillFloor(this ImmutableArray<double> values, double targetTotal)
    {
        // No values means no bars to raise, so there is no level to report.
        if (values.IsEmpty) return 0;

        var sum = values.Sum();
        var rest = targetTotal - sum;
        // When the values already meet or exceed the target there is nothing to distribute, so the
        // level stays 0.
        if (rest <= 0)
            return 0;

        // Sorted ascending and paired with the running sum, each step asks whether the first i+1
        // bars all stay below the level that spreads their sum plus the rest evenly. The smallest
        // bar always passes while rest > 0, so Last() has an element. With 4,10,30 and target 100
        // (rest 56): 4*1 < 60, 10*2 < 70, 30*3 < 100, so all three are raised.
        var last = values.OrderBy(x => x)
                         .Scan((a: 0.0, b: 0.0), (a, x) => (x, a.b + x)).Select((x, i) => (x.a, x.b, i))
                         .TakeWhile((x, i) => x.a * (i + 1) < x.b + rest).Last();
        var count = last.i + 1;
        // The raised bars share their own sum plus the rest: (44 + 56) / 3 = 33.33.
        return (last.b + rest) / count;
    }

    /// <summary>
    /// A category of a growth rate: its index on the category axis and its value (a date or a number a date can be
    /// inferred from, when the axis is one of dates).
    /// </summary>
    public sealed record CategoryData(int Index, Text Value);

    /// <summary>
    /// A series of a growth rate: its index and its name.
    /// </summary>
    public sealed record SeriesData(int Index, Text Name);

    /// <summary>
    /// Reads a date from a cell: a date run gives its date, a number run the date inferred from it. Anything else,
    /// text or several runs, gives null.
    /// </summary>
    public static DateTime? DateFromData(Text data)
    {
        if (!data.IsSingleInline(out IInline? inline))
            return null;

        return inline switch
        {
            DateTimeRun dateTimeRun => dateTimeRun.DateTime.Value,
            NumberRun numberRun => InferDate(numberRun),
            _ => null
        };
    }

    /// <summary>
    /// A whole number of four digits is read as a year and gives its first day, e.g. 2024 gives 1 January 2024; any
    /// other number gives null.
    /// </summary>
    public static DateTime? InferDate(NumberRun run)
    {
        var value = run.Number.Value;
        if (value % 1 != 0 || value < 1000 || value > 9999)
            return null;

        return new DateTime((int)value, 1, 1);
    }

    /// <summary>
    /// The compound annual growth rate from one value to another over the steps between two category indexes, e.g.
    /// from 100 at index 0 to 121 at index 2 gives 1.21^(1/2) - 1 = 0.10.
    /// </summary>
    public static ICagrCalculationResult CalculateCagrResult(double fromValue, double toValue, int fromIndex, int toIndex)
    {
        var periods = Math.Abs(toIndex - fromIndex);
        if (periods == 0)
            return new CagrErrorCalculationResult(CagrCalculationError.EmptyTimeSpan, fromIndex, toIndex);

        return ValidateCagr(fromValue, toValue, fromIndex, toIndex)
               ?? (ICagrCalculationResult)new CagrCalculationResult(Cagr(fromValue, toValue, periods), fromIndex, toIndex);
    }

    /// <summary>
    /// The compound annual growth rate from one value to another over the years of the period between two dated
    /// categories.
    /// </summary>
    public static ICagrCalculationResult CalculateCagrResult(double fromValue, double toValue, DateTimePeriod period, int fromIndex, int toIndex)
    {
        var years = Math.Abs(period.TotalYears());
        if (years.IsCloseTo(0))
            return new CagrErrorCalculationResult(CagrCalculationError.EmptyTimeSpan, fromIndex, toIndex);

        return ValidateCagr(fromValue, toValue, fromIndex, toIndex)
               ?? (ICagrCalculationResult)new CagrDateCalculationResult(Cagr(fromValue, toValue, years), period, fromIndex, toIndex);
    }

    /// <summary>
    /// The growth rate between the values of two series in two categories. A missing start or end value gives a
    /// NoValues error. The categories' dates, when both have one, give the period.
    /// </summary>
    public static ICagrCalculationResult CalculateClusteredCagr(CategoryData fromCategory, SeriesData fromSeries, CategoryData toCategory, SeriesData toSeries, double? fromValue, double? toValue)
    {
        if (fromValue is null || toValue is null)
            return new CagrErrorCalculationResult(CagrCalculationError.NoValues, fromCategory.Index, toCategory.Index);

        var fromDate = DateFromData(fromCategory.Value);
        var toDate = DateFromData(toCategory.Value);
        if (fromDate is not null && toDate is not null)
            return CalculateCagrResult(fromValue.Value, toValue ?? 0, new DateTimePeriod(fromDate.Value, toDate.Value), fromCategory.Index, toCategory.Index);

        return CalculateCagrResult(fromValue.Value, toValue ?? 0, fromCategory.Index, toCategory.Index);
    }

    private static double Cagr(double fromValue, double toValue, double periods) => Math.Pow(toValue / fromValue, 1 / periods) - 1;

    /// <summary>
    /// A start of zero has no growth rate, nor has a pair of values of opposite signs.
    /// </summary>
    private static CagrErrorCalculationResult? ValidateCagr(double fromValue, double toValue, int fromIndex, int toIndex)
    {
        if (fromValue.IsCloseTo(0))
            return new CagrErrorCalculationResult(CagrCalculationError.FirstIsZero, fromIndex, toIndex);

        if (Math.Sign(fromValue) * Math.Sign(toValue) < 0)
            return new CagrErrorCalculationResult(CagrCalculationError.OppositeSign, fromIndex, toIndex);

        return null;
    }
}
