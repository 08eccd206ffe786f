/*
 * Resolves a sequence of modifier auxiliary keys from a plot definition.
 */
using System.Collections.Generic;
using System.Collections.Immutable;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Modification.Modifiers;

namespace Dratanor.Oak.Core.SelectionSystem;

public interface IAuxiliarySelection
{
    IEnumerable<ModifierAuxiliaryKey> ResolveAuxiliaryKeys(IPlotDefinition input);
}
