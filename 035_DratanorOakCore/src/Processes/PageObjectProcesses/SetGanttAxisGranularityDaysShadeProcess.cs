/*
 * Sets the Shade flag of the days level in a date-axis granularity, returning a copy with every
 * other level unchanged.
 */
using Dratanor.Oak.Core.Plotting;

namespace Dratanor.Oak.Core.Processes.PageObjectProcesses;

public sealed class SetGanttAxisGranularityDaysShadeProcess(bool value) : IProcess<DateAxisGranularity, DateAxisGranularity>
{
    public bool Value { get; } = value;

    public DateAxisGranularity Resolve(DateAxisGranularity input)
    {
        return input with { Days = input.Days with { Shade = Value } };
    }
}
