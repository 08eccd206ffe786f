/*
 * Shows or hides the quarters level of a date-axis granularity by setting its Show flag, returning
 * a modified copy.
 */
using Dratanor.Oak.Core.Plotting;

namespace Dratanor.Oak.Core.Processes.PageObjectProcesses;

public sealed class SetGanttDateAxisQuartersGranularityProcess(bool value) : IProcess<DateAxisGranularity, DateAxisGranularity>
{
    public bool Value { get; } = value;

    public DateAxisGranularity Resolve(DateAxisGranularity input)
    {
        return input with { Quarters = input.Quarters with { Show = Value } };
    }
}
