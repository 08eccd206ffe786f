/*
 * Request to store a template of a modifier as a project preset; the constructor rejects a null
 * template, so the handler can clone it directly.
 */
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Cloning;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Processes;

namespace Dratanor.Oak.Core.Commands;

public class SaveModifierAsPresetCommand
{
    public SaveModifierAsPresetCommand(ITemplate<IModifier> modifier)
    {
        Modifier = modifier ?? throw new ArgumentNullException(nameof(modifier));
    }

    public ITemplate<IModifier> Modifier { get; }
}
