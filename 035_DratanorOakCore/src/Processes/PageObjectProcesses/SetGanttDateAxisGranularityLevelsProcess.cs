/*
 * Lifts a granularity process to the Gantt structure. It runs the inner process on the Levels of
 * the date-axis settings and writes the result back, keeping the rest of the settings and
 * structure as they were.
 */
using Dratanor.Oak.Core.Gantt;
using Dratanor.Oak.Core.Plotting;

namespace Dratanor.Oak.Core.Processes.PageObjectProcesses;

public sealed class SetGanttDateAxisGranularityLevelsProcess(IProcess<DateAxisGranularity, DateAxisGranularity> process) : IProcess<GanttStructure, GanttStructure>
{
    public IProcess<DateAxisGranularity, DateAxisGranularity> Process { get; } = process;

    public GanttStructure Resolve(GanttStructure input)
    {
        return input with { DateAxisSettings = input.DateAxisSettings with { Levels = Process.Resolve(input.DateAxisSettings.Levels) } };
    }
}
