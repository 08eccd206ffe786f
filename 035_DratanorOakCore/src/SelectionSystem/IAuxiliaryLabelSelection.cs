/*
 * Label selection tied to auxiliaries: checks for an auxiliary type and resolves auxiliary keys
 * from a plot definition.
 */
using System.Collections.Generic;
using System.Collections.Immutable;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Processes.Selection;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using static System.StringComparison;

namespace Dratanor.Oak.Core.SelectionSystem;

public interface IAuxiliaryLabelSelection : ILabelSelection
{
    bool HasAuxiliaryType(AuxiliaryType auxiliaryType);
    /// <summary>
    /// Has the same shape as IAuxiliarySelection.ResolveAuxiliaryKeys, although this interface does
    /// not extend that one.
    /// </summary>
    IEnumerable<ModifierAuxiliaryKey> ResolveAuxiliaryKeys(IPlotDefinition definition);
}
