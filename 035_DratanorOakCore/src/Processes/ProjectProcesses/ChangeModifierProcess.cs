/*
 * Rewrites a project by running an inner modifier process only on the modifier whose key equals a
 * stored key. Both classes hand a per-modifier callback to the project's visit method and return
 * the project it produces. The generic class visits only modifiers of type T, so its inner process
 * works directly on that type.
 */
using Dratanor.Oak.Core.Modules;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification;
namespace Dratanor.Oak.Core.Processes.ProjectProcesses;

public sealed class ChangeModifierProcess : IProcess<Project, Project>
{
    private readonly ModifierKey _modifierKey;
    private readonly IProcess<IModifier, IModifier> _process;

    public ChangeModifierProcess(ModifierKey modifierKey, IProcess<IModifier, IModifier> process)
    {
        _modifierKey = modifierKey;
        // A null inner process is rejected here with ArgumentNullException. The generic class
        // below does not make this check.
        _process = process ?? throw new ArgumentNullException(nameof(process));
    }

    private IModifier DoVisitModifier(IModifier modifier)
    {
        // Non-matching modifiers come back as the same reference, so only a key match reaches the
        // inner process.
        return modifier.GetKey() != _modifierKey
            ? modifier
            : _process.Resolve(modifier);
    }

    public Project Resolve(Project project)
    {
        return project.VisitModifier(DoVisitModifier);
    }
}

public sealed class ChangeModifierProcess<T> : IProcess<Project, Project>
    where T : class, IModifier
{
    private readonly ModifierKey _modifierKey;
    private readonly IProcess<T, T> _process;

    public ChangeModifierProcess(ModifierKey modifierKey, IProcess<T, T> process)
    {
        _modifierKey = modifierKey;
        _process = process;
    }

    private T DoVisitModifier(T modifier)
    {
        return modifier.GetKey() != _modifierKey
            ? modifier
            : _process.Resolve(modifier);
    }

    public Project Resolve(Project project)
    {
        return project.VisitModifier<T>(DoVisitModifier);
    }
}
