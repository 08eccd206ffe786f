/*
 * Runs an inner page process on each visited page whose key is in the given set, passing every
 * other page back unchanged. With an empty set, no page reaches the inner process.
 */
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modules;
using System.Collections.Immutable;
namespace Dratanor.Oak.Core.Processes.ProjectProcesses;

public sealed class ChangeMultiplePageProcess : IProcess<Project, Project>
{
    private readonly ImmutableHashSet<PageKey> _keysToProcess;
    private readonly IProcess<Page, Page> _innerProcess;

    public ChangeMultiplePageProcess(
        ImmutableHashSet<PageKey> keysToProcess,
        IProcess<Page, Page> process)
    {
        _keysToProcess = keysToProcess;
        _innerProcess = process;
    }

    public Project Resolve(Project input)
    {
        return input.VisitPage(x =>
            _keysToProcess.Contains(x.Key)
                ? _innerProcess.Resolve(x)
                : x);
    }
}
