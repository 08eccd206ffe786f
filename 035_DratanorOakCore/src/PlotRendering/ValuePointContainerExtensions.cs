namespace Dratanor.Oak.Core.PlotRendering;

using System.Linq;

/// <summary>
/// Provides extension methods for <see cref="IValuePointContainer{TPoint}"/> to simplify common queries.
/// </summary>
public static class ValuePointContainerExtensions
{
    /// <summary>
    /// Returns the bar value point for the given series and category index, or <c>null</c> if no matching
    /// series or value point was found.
    /// </summary>
    public static TPoint? GetBarPoint<TPoint>(this IValuePointContainer<TPoint> valuePoints, int categoryIndex, int seriesIndex)
        where TPoint : IValuePoint
    {
        // When several series share an index, only the first match is used; an empty container
        // gives null.
        var series = valuePoints.Series.FirstOrDefault(x => x.SeriesIndex == seriesIndex);
        if (series is null)
        {
            return default;
        }

        // When no value exists for the category, default is returned rather than an exception, so
        // callers must check the result for null.
        var point = series.Values.FirstOrDefault(x => x.CategoryIndex == categoryIndex);
        if (point is null)
        {
            return default;
        }

        return point;
    }
}
