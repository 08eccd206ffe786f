/*
 * Immutable command naming a page object and the modifier resource data to add to it; neither
 * argument is null-checked.
 */
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.IO;

namespace Dratanor.Oak.Core.Commands;

public sealed class AddModifiersCommand
{
    public AddModifiersCommand(PageObjectKey pageObjectKey, ModifierResourceData modifierResourceData)
    {
        PageObjectKey = pageObjectKey;
        ModifierResourceData = modifierResourceData;
    }

    public ModifierResourceData ModifierResourceData { get; }

    public PageObjectKey PageObjectKey { get; }
}
