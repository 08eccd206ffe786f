namespace Dratanor.Oak.Core.Plotting.Aggregation;

/// <summary>
/// Interface for aggregating min and max values.
/// </summary>
public interface IPlotMinMaxAggregator
{
    double MaxValue { get; }

    double MinValue { get; }

    /// <summary>
    /// Folds one value into MinValue and MaxValue.
    /// </summary>
    void Aggregate(double value);
}
