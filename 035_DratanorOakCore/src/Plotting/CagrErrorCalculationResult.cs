namespace Dratanor.Oak.Core.Plotting
{
    /// <summary>
    /// A growth rate that could not be computed between the two category indexes, and why.
    /// </summary>
    public sealed record CagrErrorCalculationResult(CagrCalculationError Error, int FromIndex, int ToIndex) : ICagrCalculationResult;
}
