/*
 * Applies one typed process to each page object of type T whose key is in a set, and returns the
 * project the visit produces. Create copies any key sequence into an immutable hash set, so
 * duplicate keys collapse and each lookup is a hash check.
 */
using Dratanor.Oak.Core.Modules;
using Dratanor.Oak.Core.DocumentModel;
using System.Collections.Immutable;
namespace Dratanor.Oak.Core.Processes.ProjectProcesses;

public static class ChangeMultiplePageObjectsProcess
{
    public static ChangeMultiplePageObjectsProcess<T> Create<T>(IEnumerable<PageObjectKey> keysToProcess,
        IProcess<T, T> process) where T : class, IPageObject
    {
        return new ChangeMultiplePageObjectsProcess<T>(keysToProcess.ToImmutableHashSet(), process);
    }
}

public sealed class ChangeMultiplePageObjectsProcess<T> : IProcess<Project, Project>
    where T : class, IPageObject
{
    private readonly ImmutableHashSet<PageObjectKey> _keysToProcess;

    public ChangeMultiplePageObjectsProcess(ImmutableHashSet<PageObjectKey> keysToProcess, IProcess<T, T> process)
    {
        _keysToProcess = keysToProcess;
        InnerProcess = process;
    }

    public IProcess<T, T> InnerProcess { get; }

    public Project Resolve(Project input)
    {
        // Objects whose keys are outside the set are passed back unchanged.
        return input.VisitPageObject<T>(x =>
            _keysToProcess.Contains(x.Key)
                ? InnerProcess.Resolve(x)
                : x);
    }
}
