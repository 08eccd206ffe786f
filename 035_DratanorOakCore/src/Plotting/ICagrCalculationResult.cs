/*
 * A CAGR label calculation result that spans from one index to another.
 */
using Dratanor.Data.Infrastructure;

namespace Dratanor.Oak.Core.Plotting;

public interface ICagrCalculationResult : ILabelCalculationResult
{
    int FromIndex { get; }

    int ToIndex { get; }
}
