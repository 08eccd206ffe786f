/*
 * Command carrying the modifier resource data to add to whichever page object is currently
 * selected; a null argument throws at construction.
 */
using Dratanor.Oak.Core.IO;

namespace Dratanor.Oak.Core.Commands;

public class AddModifiersToSelectedPageObjectCommand
{
    public AddModifiersToSelectedPageObjectCommand(ModifierResourceData modifierResourceData)
    {
        ModifierResourceData = modifierResourceData ?? throw new ArgumentNullException(nameof(modifierResourceData));
    }

    public ModifierResourceData ModifierResourceData { get; }
}
