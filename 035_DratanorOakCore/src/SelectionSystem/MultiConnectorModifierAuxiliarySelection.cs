/*
 * Groups several connector selections under one modifier auxiliary key. Create copies its params
 * array into an immutable array. Key resolution ignores the plot definition and returns only the
 * group's key, not the connectors' own keys.
 */
using System.Collections.Immutable;
using Dratanor.Oak.Core.Modification.Modifiers;

namespace Dratanor.Oak.Core.SelectionSystem;

public sealed record MultiConnectorModifierAuxiliarySelection(ModifierAuxiliaryKey ModifierAuxiliaryKey, ImmutableArray<ConnectorModifierAuxiliarySelection> ConnectorSelections) : IAuxiliarySelection
{
    public static MultiConnectorModifierAuxiliarySelection Create(ModifierAuxiliaryKey modifierAuxiliaryKey, params ConnectorModifierAuxiliarySelection[] selections)
    {
        return new MultiConnectorModifierAuxiliarySelection(modifierAuxiliaryKey, selections.ToImmutableArray());
    }

    public IEnumerable<ModifierAuxiliaryKey> ResolveAuxiliaryKeys(Chart.IPlotDefinition? input) => [ModifierAuxiliaryKey];
}
