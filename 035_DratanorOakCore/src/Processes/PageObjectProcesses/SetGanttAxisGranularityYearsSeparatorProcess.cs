/*
 * Sets the Separator flag of the years level in a date-axis granularity, returning a copy with
 * every other level unchanged.
 */
using Dratanor.Oak.Core.Plotting;

namespace Dratanor.Oak.Core.Processes.PageObjectProcesses;

public sealed class SetGanttAxisGranularityYearsSeparatorProcess(bool value) : IProcess<DateAxisGranularity, DateAxisGranularity>
{
    public bool Value { get; } = value;

    public DateAxisGranularity Resolve(DateAxisGranularity input)
    {
        return input with { Years = input.Years with { Separator = Value } };
    }
}
