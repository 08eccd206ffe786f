/*
 * Carries the replacement modifier auxiliary, which is set once in the constructor and exposed
 * read-only.
 */
using Dratanor.Oak.Core.Modification.Modifiers;

namespace Dratanor.Oak.Core.Commands;

public sealed class ChangeAuxiliaryCommand
{
    public ChangeAuxiliaryCommand(IModifierAuxiliary newAuxiliary)
    {
        NewAuxiliary = newAuxiliary;
    }

    public IModifierAuxiliary NewAuxiliary { get; }
}
