namespace Dratanor.Oak.Core.Plotting.Aggregation;

/// <summary>
/// Factory interface for creating IPlotMinMaxAggregator instances.
/// </summary>
public interface IMinMaxAggregatorFactory
{
    /// <summary>
    /// Starting extremes that the aggregators are seeded with.
    /// </summary>
    double InitialMaxValue { get; }

    double InitialMinValue { get; }

    IPlotMinMaxAggregator Create();
}
