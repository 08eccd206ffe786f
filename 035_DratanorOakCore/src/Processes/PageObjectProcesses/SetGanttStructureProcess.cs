using Dratanor.Foundation;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Gantt;

namespace Dratanor.Oak.Core.Processes.PageObjectProcesses;

/// <summary>
/// Lifts a process that works on a Gantt structure to one that works on a whole Gantt object: the
/// inner process transforms the structure, and the result replaces the object's structure in a
/// copy.
/// </summary>
public sealed class SetGanttStructureProcess : IProcess<GanttObject,GanttObject>
{
    public SetGanttStructureProcess(IProcess<GanttStructure,GanttStructure> process)
    {
        Process = process;
    }
    public IProcess<GanttStructure,GanttStructure> Process { get; }
    public GanttObject Resolve(GanttObject input)
    {
        return Process.Resolve(input.Structure).Pipe(input.WithStructure);
    }
}
