/*
 * Holds one calculated value together with its date period and two indices.
 */
namespace Dratanor.Oak.Core.Plotting
{
    using Dratanor.Library;

    /// <summary>
    /// Being a record, equality compares all four values.
    /// </summary>
    public sealed record CagrDateCalculationResult(double Value, DateTimePeriod Period, int FromIndex, int ToIndex) : ICagrCalculationResult, ILabelCalculationResult;
}
