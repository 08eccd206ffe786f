/*
 * Selects all auxiliary labels whatever their type: HasAuxiliaryType accepts any type, and
 * ResolveAuxiliaryKeys returns the key of each auxiliary in the plot definition.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Modification.Modifiers;

namespace Dratanor.Oak.Core.SelectionSystem
{
    public sealed class AllAuxiliaryLabelsSelection : IAuxiliaryLabelSelection, IEquatable<AllAuxiliaryLabelsSelection>
    {
        /// <summary>
        /// The class holds no state, so any two instances are equal and all of them share the hash
        /// of the type itself.
        /// </summary>
        public bool Equals(AllAuxiliaryLabelsSelection? other) => other is not null;
        public override bool Equals(object? obj) => obj is AllAuxiliaryLabelsSelection;
        public override int GetHashCode() => typeof(AllAuxiliaryLabelsSelection).GetHashCode();
        public bool HasAuxiliaryType(Dratanor.Oak.Core.SyntaxStructure.Annotations.AuxiliaryType auxiliaryType)
        {
            return true;
        }
        /// <summary>
        /// A null definition yields an empty sequence rather than null.
        /// </summary>
        public IEnumerable<ModifierAuxiliaryKey> ResolveAuxiliaryKeys(IPlotDefinition? definition)
        {
            return definition?.Auxiliaries.Select(x => x.Key) ?? Enumerable.Empty<ModifierAuxiliaryKey>();
        }
    }
}
