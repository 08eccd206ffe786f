/*
 * Derives the auxiliary key that a connector used for a given plot, and drops connector
 * auxiliaries when a plot style does not make connectors visible. RemoveDisabledConnectors asks
 * StyleEnablesConnectors, which scans the visibility customizations and uses IsConnectorTarget to
 * recognise connector targets.
 */
using System;
using System.Collections.Immutable;
using System.Linq;

using Dratanor.Library.Hashing;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modification.Modifiers.Auxiliaries;
using Dratanor.Oak.Core.Modification.Modifiers.Settings;
using Dratanor.Oak.Core.Modification.Styling;

namespace Dratanor.Oak.Core.Migrators;

public static class ConnectorMigrator
{
    /// <summary>
    /// Mixed with the plot definition id to form the key; changing it changes every generated key,
    /// which then no longer matches stored ones.
    /// </summary>
    private static readonly Guid s_connectorKey = new("{A3404B09-8CDB-4DC6-850B-214D9ECCB44C}");

    /// <summary>
    /// The key is deterministic, so the same plot definition id gives the same key on every call.
    /// </summary>
    public static ModifierAuxiliaryKey GenerateKey(PlotDefinitionKey plotDefinitionKey)
    {
        // This method will generate a legacy auxiliary key, ie.
        // the key that was used in the V1
        return new ModifierAuxiliaryKey(GuidUtility.CreateDeterministic(plotDefinitionKey.Id, s_connectorKey));
    }

    /// <summary>
    /// A single visibility customization that sets any connector target to true keeps all
    /// auxiliaries. Otherwise every ConnectorModifierAuxiliary is removed and the rest keep their
    /// order; an empty stack, or one holding only false values, removes connectors.
    /// </summary>
    public static ImmutableArray<IModifierAuxiliary> RemoveDisabledConnectors(
        ImmutableArray<IModifierAuxiliary> auxiliaries,
        StaticPlotStyle style)
    {
        if (StyleEnablesConnectors(style))
            return auxiliaries;

        return
        [
            ..auxiliaries.Where(x => x is not ConnectorModifierAuxiliary)
        ];
    }

    private static bool StyleEnablesConnectors(StaticPlotStyle style)
    {
        return
        (
            // Check if any customization targets a connector-type target
            // and if it enables it
            style.Visibility.Customizations.Any(x =>
                x is { Value: true, Target: var t } && IsConnectorTarget(t))
        );
    }

    /// <summary>
    /// Three connector target types count as connector targets; any other target gives false.
    /// </summary>
    private static bool IsConnectorTarget(IStaticCustomizationTarget target)
    {
        return target switch
        {
            StackedSeriesConnectorCustomizationTarget => true,
            AllConnectorsAuxiliaryCustomizationTarget => true,
            ConnectorAuxiliaryCustomizationTarget => true,
            _ => false
        };
    }
}
