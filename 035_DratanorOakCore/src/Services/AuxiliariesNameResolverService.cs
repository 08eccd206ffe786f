/*
 * Gives an auxiliary a display name: the stacked and clustered value jump types share one fixed
 * name, the two CAGR types share another, the connector has its own, and any other type uses its
 * class name with every "Auxiliary" removed.
 */
using System;

using Dratanor.Oak.Core.Modification.Modifiers.Auxiliaries;
using Dratanor.Oak.Core.Modification.Modifiers;

namespace Dratanor.Oak.Core.Services
{
    public class AuxiliariesNameResolverService
    {
        public static string ResolveName(IModifierAuxiliary auxiliary)
        {
            return auxiliary switch
            {
                StackedValueJumpModifierAuxiliary
                or ClusteredValueJumpModifierAuxiliary => "Value jump",

                StackedCagrModifierAuxiliary
                or ClusteredCagrModifierAuxiliary => "CAGR arrow",

                ConnectorModifierAuxiliary => "Connector",

                _ => auxiliary.GetType().Name.Replace("Auxiliary", string.Empty)
            };
        }
    }
}
