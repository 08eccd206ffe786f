using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.Tables;

namespace Dratanor.Oak.Core.SelectionSystem;

/// <summary>
/// One segment of a connector auxiliary, from one data point to the next.
/// </summary>
public sealed record ConnectorAuxiliarySelection(ModifierAuxiliaryKey Key, DataPointKey FromKey, DataPointKey ToKey)
    : IAuxiliarySelection
{
    public static AuxiliaryType AuxiliaryType => AuxiliaryType.Connector;

    public IEnumerable<ModifierAuxiliaryKey> ResolveAuxiliaryKeys(IPlotDefinition? input) => [Key];
}
