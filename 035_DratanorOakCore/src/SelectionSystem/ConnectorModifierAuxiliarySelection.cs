/*
 * Names one modifier auxiliary between two data points; resolving keys ignores the plot definition
 * and returns only that auxiliary key.
 */
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Tables;

namespace Dratanor.Oak.Core.SelectionSystem;

public sealed record ConnectorModifierAuxiliarySelection(ModifierAuxiliaryKey ModifierAuxiliaryKey, DataPointKey FromKey, DataPointKey ToKey) : IAuxiliarySelection
{
    public IEnumerable<ModifierAuxiliaryKey> ResolveAuxiliaryKeys(Chart.IPlotDefinition? input) => [ModifierAuxiliaryKey];
}
