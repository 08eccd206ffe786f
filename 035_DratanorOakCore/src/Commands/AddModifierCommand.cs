/*
 * Holds the target page object, the modifier and an optional group key as values that can't change
 * after construction.
 */
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification;

namespace Dratanor.Oak.Core.Commands;

public sealed class AddModifierCommand(PageObjectKey pageObjectKey, IModifier modifier, ModifierKey? modifierGroupKey)
{
    public ModifierKey? ModifierGroupKey { get; } = modifierGroupKey;
    public IModifier Modifier { get; } = modifier;
    public PageObjectKey PageObjectKey { get; } = pageObjectKey;
}
