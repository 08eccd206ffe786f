using System.Collections.Immutable;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;

namespace Dratanor.Oak.Core.SelectionSystem;

/// <summary>
/// Several connector segments, of one or more connector auxiliaries.
/// </summary>
public sealed record MultiConnectorAuxiliarySelection(ImmutableArray<ConnectorAuxiliarySelection> ConnectorSelections)
    : IAuxiliarySelection
{
    public static AuxiliaryType AuxiliaryType => AuxiliaryType.Connector;

    public static MultiConnectorAuxiliarySelection Create(params ImmutableArray<ConnectorAuxiliarySelection> selections) =>
        new(selections);

    /// <summary>The connector auxiliaries the segments belong to, each once.</summary>
    public IEnumerable<ModifierAuxiliaryKey> Keys => ConnectorSelections.Select(x => x.Key).Distinct();

    public IEnumerable<ModifierAuxiliaryKey> ResolveAuxiliaryKeys(IPlotDefinition? input) => Keys;
}
