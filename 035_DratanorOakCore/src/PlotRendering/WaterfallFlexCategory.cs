using System.Collections.Immutable;
using System.Linq;
using Dratanor.Elements.Primitives;
using Dratanor.Foundation;
using Dratanor.Library.Extensions;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.Tables;

namespace Dratanor.Oak.Core.PlotRendering;

/// <summary>
/// FlexCategory containing data for charts that needs stacklets and connectors.
/// </summary>
/// <param name="CategoryKey">The structure dimension key of the category.</param>
/// <param name="Index">Index of the category.</param>
/// <param name="BaseValue">Left most point of the category. 0 for flex-categories.</param>
/// <param name="CrossDimensionSpan">The cross dimension of the category.</param>
/// <param name="ChartDirectionSpan">The max value along the chart direction in the category.</param>
/// <param name="Stacklets">The stacklets/dividers of the category.</param>
/// <param name="Connectors">The connectors of the category.</param>
/// <param name="NegativeTotalChartLabel">The label of the total of the negative datapoints in the <c>DataPoints</c>.</param>
/// <param name="PositiveTotalChartLabel">The label of the total of the positive datapoints in the <c>DataPoints</c>.</param>
/// <param name="WaterfallData">The data of the waterfall.</param>
/// <seealso cref="Category"/>
/// <seealso cref="FlexCategory"/>
public sealed record WaterfallFlexCategory(
    StructureDimensionKey CategoryKey,
    int Index,
    double BaseValue,
    int CrossDimensionSpan,
    int ChartDirectionSpan,
    Thickness Margin,
    ImmutableArray<WaterfallStackletResult> Stacklets,
    ImmutableArray<WaterfallConnectorResult> Connectors,
    ChartLabel NegativeTotalChartLabel,
    ChartLabel PositiveTotalChartLabel,
    WaterfallData WaterfallData)
    : Category(Index, CrossDimensionSpan, ChartDirectionSpan, Stacklets.Select(x => x.DataPoint).ToArray(), Margin)
{
    /// <summary>
    /// Gets the value of the CategoryKey.
    /// </summary>
    /// <value>The CategoryKey.</value>
    public StructureDimensionKey CategoryKey { get; init; } = CategoryKey;

    /// <summary>
    /// Gets the value of the BaseValue.
    /// </summary>
    /// <value>The BaseValue.</value>
    public double BaseValue { get; init; } = BaseValue;

    /// <summary>
    /// Gets the value of the Stacklets.
    /// </summary>
    /// <value>The Stacklets.</value>
    public ImmutableArray<WaterfallStackletResult> Stacklets { get; init; } = Stacklets;

    /// <summary>
    /// Gets the value of the Connectors.
    /// </summary>
    /// <value>The Connectors.</value>
    public ImmutableArray<WaterfallConnectorResult> Connectors { get; init; } = Connectors;

    /// <summary>
    /// Gets the value of the NegativeTotalChartLabel.
    /// </summary>
    /// <value>The NegativeTotalChartLabel.</value>
    public ChartLabel NegativeTotalChartLabel { get; init; } = NegativeTotalChartLabel;

    /// <summary>
    /// Gets the value of the PositiveTotalChartLabel.
    /// </summary>
    /// <value>The PositiveTotalChartLabel.</value>
    public ChartLabel PositiveTotalChartLabel { get; init; } = PositiveTotalChartLabel;

    /// <summary>
    /// Gets the value of the WaterfallData.
    /// </summary>
    /// <value>The WaterfallData.</value>
    public WaterfallData WaterfallData { get; init; } = WaterfallData;

    public override double AggregateAtSeries(int seriesIndex)
    {
        // Same side-by-sign rule as the stacked waterfall, but measured from BaseValue instead of
        // an offset.
        var isNegative = DataPoints[seriesIndex].DataPoint is < 0;

        // Example: BaseValue 0 and values [2, -1, 3] give 5 at series 2 and -1 at series 1.
        return BaseValue +
               DataPoints.Take(seriesIndex + 1).Where(x => x.DataPoint.HasValue && (isNegative ? x.DataPoint.Value < 0 : x.DataPoint.Value > 0))
                         .Sum(x => x.DataPoint!.Value);
    }

    /// <summary>
    /// Calculates the dip value for the waterfall flex category.
    /// If the <see cref="BaseValue"/> is zero and all values are positive,
    /// the dip value is the first value. Otherwise, the dip value is
    /// the base value plus the sum of all negative values.
    /// </summary>
    /// <returns>
    /// The calculated dip value as a double.
    /// </returns>
    public double CalculateDipValue()
    {
        var values = DataPoints.Where(x => x.DataPoint.HasValue).Select(x => x.DataPoint!.Value);

        // An empty category also passes this check, because All is true with no values, and then
        // returns 0.
        if (BaseValue.IsCloseTo(0) && values.All(x => x.GreaterThan(0)))
        {
            var firstValue = values.FirstOrDefault();
            return firstValue;
        }

        // Example: BaseValue 4 with [3, -1, -2] gives a dip of 1.
        return BaseValue + values.Where(x => x < 0)
            .Sum();
    }

    public override double CalculateMaximumValue()
    {
        // DefaultIfEmpty supplies a single zero when every point is null, so the sums below still
        // work and add nothing.
        var dataPointValues = DataPoints.Select(x => x.DataPoint).ExceptNulls().DefaultIfEmpty();

        // Zeros are included here, unlike the stacked waterfall's strict check, which does not
        // change the sum.
        var optionalValue = dataPointValues.Where(x => x >= 0).Sum();

        return BaseValue + optionalValue;
    }


    public override double CalculateMinimumValue()
    {
        var dataPointValues = DataPoints.Select(x => x.DataPoint).ExceptNulls().DefaultIfEmpty();

        // With no negative values the minimum falls back to BaseValue.
        var optionalValue = dataPointValues.Where(x => x < 0).Sum();

        return BaseValue + optionalValue;
    }

    public override double CalculateNetValue()
    {
        var dataPointValues = DataPoints.Select(x => x.DataPoint).ExceptNulls().DefaultIfEmpty();

        // Example: BaseValue 1 with [2, null, -5] gives a net of 1 + (-3) = -2.
        var optionalValue = dataPointValues.Sum();

        return BaseValue + optionalValue;
    }

    public double SumSeries(int seriesIndex)
    {
        // Only the first point whose SeriesIndex matches is used. A missing series and a null
        // value both give 0.
        var value = DataPoints.FirstOrDefault(x => x.SeriesIndex == seriesIndex)?.DataPoint;
        return value ?? 0;
    }

    public double SumTotal()
    {
        // Unlike the net value, this ignores BaseValue and counts null points as 0.
        return DataPoints.Sum(x => x.DataPoint ?? 0);
    }
}
