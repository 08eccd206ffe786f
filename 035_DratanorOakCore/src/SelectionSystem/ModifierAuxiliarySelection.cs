/*
 * Wraps one modifier auxiliary key as an auxiliary selection; key resolution ignores the plot
 * definition, which may be null, and returns just that key.
 */
using Dratanor.Oak.Core.Modification.Modifiers;

namespace Dratanor.Oak.Core.SelectionSystem;

public class ModifierAuxiliarySelection : IAuxiliarySelection
{
    public ModifierAuxiliarySelection(ModifierAuxiliaryKey modifierAuxiliaryKey)
    {
        ModifierAuxiliaryKey = modifierAuxiliaryKey;
    }

    public ModifierAuxiliaryKey ModifierAuxiliaryKey { get; }

    public IEnumerable<ModifierAuxiliaryKey> ResolveAuxiliaryKeys(Chart.IPlotDefinition? input) => [ModifierAuxiliaryKey];
}
