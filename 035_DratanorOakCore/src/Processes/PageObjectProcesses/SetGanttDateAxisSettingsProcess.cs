/*
 * Lifts a date-axis settings process to the Gantt structure, running it on DateAxisSettings and
 * storing the result in a copy of the structure.
 */
using Dratanor.Oak.Core.Gantt;
using Dratanor.Oak.Core.Plotting;

namespace Dratanor.Oak.Core.Processes.PageObjectProcesses;

public sealed class SetGanttDateAxisSettingsProcess(IProcess<DateAxisSettings, DateAxisSettings> process) : IProcess<GanttStructure, GanttStructure>
{
    public IProcess<DateAxisSettings, DateAxisSettings> Process { get; } = process;

    public GanttStructure Resolve(GanttStructure input)
    {
        return input with { DateAxisSettings = Process.Resolve(input.DateAxisSettings) };
    }
}
