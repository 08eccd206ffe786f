using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modification.Modifiers.Generation1.Settings;
using Dratanor.Oak.Core.Modules;

namespace Dratanor.Oak.Core.Processes.ValueAxisSettingsProcesses;

/// <summary>
/// Runs a process over the value axis settings with the given key, wherever the project's plot definitions hold them.
/// </summary>
public sealed class ChangeValueAxisSettingsProcess(ValueAxisKey valueAxisKey, IProcess<ValueAxisSettings, ValueAxisSettings> process)
    : IProcess<Project, Project>
{
    public Project Resolve(Project input)
        => input.VisitValueAxis(x => x.Key == valueAxisKey ? process.Resolve(x) : x);
}
