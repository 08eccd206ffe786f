/*
 * Resolves a modifier's default name from the modifier itself, or a name from its key.
 */
using Dratanor.Oak.Core.Modification;

namespace Dratanor.Oak.Core.Services;

public interface IModifierNameResolver
{
    string ResolveDefaultName(IModifier modifier);
    string ResolveName(ModifierKey modifierKey);
}
