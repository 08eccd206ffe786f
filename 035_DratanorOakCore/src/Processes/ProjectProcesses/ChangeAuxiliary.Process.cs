using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modification.Modifiers.Auxiliaries;
using Dratanor.Oak.Core.Modules;

namespace Dratanor.Oak.Core.Processes.ProjectProcesses;

/// <summary>
/// Process för att ändra en auxiliary i ett projekt.
/// </summary>
public sealed class ChangeAuxiliaryProcess : IProcess<Project, Project>
{
    /// <summary>
    /// Skapar en ny instans av ChangeAuxiliaryProcess med angiven nyckel och process.
    /// </summary>
    /// <param name="auxiliaryKey">Nyckeln för auxiliaren som ska ändras.</param>
    /// <param name="process">Processen för att ändra auxiliaren.</param>
    public ChangeAuxiliaryProcess(
        ModifierAuxiliaryKey auxiliaryKey,
        IProcess<IModifierAuxiliary, IModifierAuxiliary> process)
    {
        // Every auxiliary is visited, and only those whose key matches are passed to the process.
        _auxiliaryKey = auxiliaryKey;
        _process = process;
    }
    
    /// <summary>Referensen till auxiliaren som ska ändras.</summary>
    private readonly ModifierAuxiliaryKey _auxiliaryKey;
    
    /// <summary>Referensen till processen för att ändra auxiliaren.</summary>
    private readonly IProcess<IModifierAuxiliary, IModifierAuxiliary> _process;
    
    /// <summary>Bearbetar projektet genom att ändra auxiliaren med den angivna nyckeln.</summary>
    /// <param name="input">Projektet som ska bearbetas.</param>
    /// <returns>Det uppdaterade projektet med ändrad auxiliar.</returns>
    public Project Resolve(Project input) =>
        input.VisitAuxiliary(x => x.Key != _auxiliaryKey ? x : _process.Resolve(x));
}

/// <summary>
/// Process för att ändra en auxiliary i ett projekt med specifik typ.
/// </summary>
/// <typeparam name="T">Typen av auxiliaren som kan ändras.</typeparam>
public sealed class ChangeAuxiliaryProcess<T> : IProcess<Project, Project>
    where T : class, IModifierAuxiliary
{
    /// <summary>
    /// Skapar en ny instans av ChangeAuxiliaryProcess med angiven nyckel och process.
    /// </summary>
    /// <param name="auxiliaryKey">Nyckeln för auxiliaren som ska ändras.</param>
    /// <param name="process">Processen för att ändra auxiliaren.</param>
    public ChangeAuxiliaryProcess(
        ModifierAuxiliaryKey auxiliaryKey,
        IProcess<T, T> process)
    {
        // Only auxiliaries of type T are visited, so one with the right key but another type is
        // left untouched.
        _auxiliaryKey = auxiliaryKey;
        _process = process;
    }
    
    /// <summary>Referensen till nyckeln för auxiliaren som ska ändras.</summary>
    private readonly ModifierAuxiliaryKey _auxiliaryKey;
    
    /// <summary>Referensen till processen för att ändra auxiliaren.</summary>
    private readonly IProcess<T, T> _process;
    
    /// <summary>Bearbetar projektet genom att ändra auxiliaren med den angivna nyckeln och typen.</summary>
    /// <param name="input">Projektet som ska bearbetas.</param>
    /// <returns>Det uppdaterade projektet med ändrad auxiliar.</returns>
    public Project Resolve(Project input) =>
        input.VisitAuxiliary<T>(x => x.Key != _auxiliaryKey ? x : _process.Resolve(x));
}
