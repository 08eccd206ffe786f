using Dratanor.Library.Extensions;
using Dratanor.Oak.Core.Plotting;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;

namespace Dratanor.Oak.Core.PlotRendering;

/// <summary>
/// Alignment mode for date axis.
/// Controls whether dates are snapped to period boundaries and how.
/// </summary>
//[SPEC: Alignment]
/// <param name="Level">Alignment resolution of the date category.</param>
/// <param name="AlignmentDate">Alignment of the tick marks to a specific point in each period.</param>
public record PointOfPeriodAlignmentStrategy(DateAxisLevel Level, DateTime AlignmentDate) : IDateAxisAlignmentStrategy
{
    /// <summary>
    /// Aligns the given date to the alignment date on the specified level.
    /// </summary>
    /// <param name="date">The date to be aligned.</param>
    /// <returns>
    /// The aligned date.
    /// </returns>
    public DateTime AlignToPeriod(DateTime date)
    {
        // Only the year and month levels move the date; any other level returns it unchanged, so
        // day-level alignment is a no-op.
        if (Level == DateAxisLevel.Year)
        {
            // Year - month
            return date.WithMonth(AlignmentDate.Month).WithDay(AlignmentDate.Day);
        }

        // Only the day is replaced, so with an alignment day of 15 every date in March lands on 15
        // March regardless of its own day.
        if (Level == DateAxisLevel.Month)
        {
            // Month - day
            return date.WithDay(AlignmentDate.Day);
        }

        // Date stays the same
        return date;
    }
}
