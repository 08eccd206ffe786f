/*
 * Sets whether weekends are shaded on a Gantt date axis. It copies the settings and changes only
 * that flag.
 */
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Plotting;

namespace Dratanor.Oak.Core.Processes.PageObjectProcesses;

public sealed class SetGanttAxisWeekendShadeProcess(bool value) : IProcess<DateAxisSettings, DateAxisSettings>
{
    public bool Value { get; } = value;

    public DateAxisSettings Resolve(DateAxisSettings input)
    {
        return input with {ShadeWeekends = Value};
    }
}
