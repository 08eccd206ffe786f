/*
 * Selects every auxiliary label whose auxiliary type matches one stored type. It resolves that
 * selection against a plot definition into the matching modifier auxiliary keys. Equality and
 * hashing both use only the stored type, so two selections built with the same type are
 * interchangeable as dictionary keys.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;

namespace Dratanor.Oak.Core.SelectionSystem
{
    public sealed class AllAuxiliaryLabelsOfTypeSelection : IAuxiliaryLabelSelection, IEquatable<AllAuxiliaryLabelsOfTypeSelection>
    {
        public AllAuxiliaryLabelsOfTypeSelection(AuxiliaryType auxiliaryType) : base()
        {
            AuxiliaryType = auxiliaryType;
        }

        public AuxiliaryType AuxiliaryType { get; }

        public bool Equals(AllAuxiliaryLabelsOfTypeSelection? other)
        {
            if (ReferenceEquals(this, other))
                return true;

            if (other is not AllAuxiliaryLabelsOfTypeSelection auxiliary)
                return false;

            return AuxiliaryType == auxiliary.AuxiliaryType;
        }

        public override bool Equals(object? obj) => obj is AllAuxiliaryLabelsOfTypeSelection x && Equals(x);
        public override int GetHashCode() => HashCode.Combine(AuxiliaryType);
        public bool HasAuxiliaryType(AuxiliaryType auxiliaryType)
        {
            return auxiliaryType == AuxiliaryType;
        }
        /// <summary>
        /// Keeps the definition's order: with auxiliaries of types A, B, A and a stored type A, it
        /// yields the first and third keys. A null definition yields an empty sequence, and the
        /// filter only runs when the result is enumerated.
        /// </summary>
        public IEnumerable<ModifierAuxiliaryKey> ResolveAuxiliaryKeys(IPlotDefinition? definition)
        {
            return definition?.Auxiliaries.Where(x => x.AuxiliaryType == AuxiliaryType).Select(x => x.Key) ?? Enumerable.Empty<ModifierAuxiliaryKey>();
        }
    }
}
