using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;

namespace Dratanor.Oak.Core.SelectionSystem;

/// <summary>
/// One auxiliary of a plot, with its type.
/// </summary>
public sealed record SingleAuxiliarySelection(AuxiliaryType AuxiliaryType, ModifierAuxiliaryKey Key) : IAuxiliarySelection
{
    public IEnumerable<ModifierAuxiliaryKey> ResolveAuxiliaryKeys(IPlotDefinition? input) => [Key];
}
