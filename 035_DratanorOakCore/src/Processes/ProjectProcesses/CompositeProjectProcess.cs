using System.Collections.Immutable;
using Dratanor.Oak.Core.DocumentModel;

namespace Dratanor.Oak.Core.Processes.ProjectProcesses;

/// <summary>
/// Runs project processes one after the other, each on the previous one's output; with none it returns the project
/// unchanged.
/// </summary>
public class CompositeProjectProcess(ImmutableArray<IProcess<Project, Project>> processes) : IProcess<Project, Project>
{
    public static CompositeProjectProcess Create(IEnumerable<IProcess<Project, Project>> processes) =>
        new(processes.ToImmutableArray());

    public static CompositeProjectProcess Create(params ImmutableArray<IProcess<Project, Project>> processes) =>
        new(processes);

    public ImmutableArray<IProcess<Project, Project>> Processes { get; } = processes;

    public Project Resolve(Project project) => Processes.Aggregate(project, (p, x) => x.Resolve(p));
}
