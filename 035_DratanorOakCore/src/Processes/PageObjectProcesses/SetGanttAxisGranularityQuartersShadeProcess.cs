/*
 * Sets the Shade flag of the quarters level in a date-axis granularity, returning a copy with
 * every other level unchanged.
 */
using Dratanor.Oak.Core.Plotting;

namespace Dratanor.Oak.Core.Processes.PageObjectProcesses;

public sealed class SetGanttAxisGranularityQuartersShadeProcess(bool value) : IProcess<DateAxisGranularity, DateAxisGranularity>
{
    public bool Value { get; } = value;

    public DateAxisGranularity Resolve(DateAxisGranularity input)
    {
        return input with { Quarters = input.Quarters with { Shade = Value } };
    }
}
