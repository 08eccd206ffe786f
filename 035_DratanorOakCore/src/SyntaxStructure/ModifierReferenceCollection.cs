/*
 * Resolves modifier keys against a ModifierCollection. ResolveReference throws
 * KeyNotFoundException when GetModifier returns null, while ValidateReference offers the same
 * lookup as a non-throwing check.
 */
using System.Collections.Generic;
using Dratanor.Oak.Core.Modification;

namespace Dratanor.Oak.Core.SyntaxStructure;

public class ModifierReferenceCollection :
    ISyntaxExternalReferenceResolver<ModifierKey, IModifier>
{
    private readonly ModifierCollection _modifiers;

    public ModifierReferenceCollection(
        ModifierCollection modifiers)
    {
        _modifiers = modifiers;
    }

    public IModifier ResolveReference(ModifierKey key)
    {
        var modifier = _modifiers.GetModifier(key);

        if (modifier is null)
            throw new KeyNotFoundException();

        return modifier;
    }

    public bool ValidateReference(ModifierKey key)
    {
        return _modifiers.GetModifier(key) != null;
    }
}
