/*
 * The reasons a CAGR calculation can fail: values of opposite sign, no values, a zero first value
 * or an empty time span.
 */
namespace Dratanor.Oak.Core.Plotting;

public enum CagrCalculationError
{
    OppositeSign,

    NoValues,

    FirstIsZero,

    EmptyTimeSpan,
}
