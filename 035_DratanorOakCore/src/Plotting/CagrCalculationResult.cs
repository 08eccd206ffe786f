namespace Dratanor.Oak.Core.Plotting
{
    /// <summary>
    /// A growth rate over the steps between two category indexes, for categories that are not dates.
    /// </summary>
    public sealed record CagrCalculationResult(double Value, int FromIndex, int ToIndex) : ICagrCalculationResult;
}
