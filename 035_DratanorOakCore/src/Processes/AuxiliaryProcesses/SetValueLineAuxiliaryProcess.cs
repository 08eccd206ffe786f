using Dratanor.Oak.Core.Modification.Modifiers;

namespace Dratanor.Oak.Core.Processes.AuxiliaryProcesses;

/// <summary>
/// Sets the mode on a value line modifier auxiliary.
/// </summary>
public sealed class SetValueLineAuxiliaryProcess : IProcess<ValueLineModifierAuxiliary, ValueLineModifierAuxiliary>
{
    private readonly IValueLineAuxiliaryMode _mode;

    public SetValueLineAuxiliaryProcess(IValueLineAuxiliaryMode mode)
    {
        _mode = mode;
    }

    /// <summary>
    /// Returns a copy of the auxiliary with its mode replaced.
    /// </summary>
    public ValueLineModifierAuxiliary Resolve(ValueLineModifierAuxiliary input)
    {
        return input.WithMode(_mode);
    }
}
