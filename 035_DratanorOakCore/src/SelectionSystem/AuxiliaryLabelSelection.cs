/*
 * Selects a single auxiliary label identified by its auxiliary type and its modifier auxiliary
 * key. Unlike the type-wide selections, resolving it does not consult the plot definition.
 */
using System;
using System.Collections.Generic;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modification.Modifiers.Auxiliaries;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;

namespace Dratanor.Oak.Core.SelectionSystem
{
    public sealed class AuxiliaryLabelSelection : IAuxiliaryLabelSelection, IEquatable<AuxiliaryLabelSelection>
    {
        public AuxiliaryLabelSelection(AuxiliaryType auxiliaryType, ModifierAuxiliaryKey modifierAuxiliaryKey) : base()
        {
            AuxiliaryType = auxiliaryType;
            Key = modifierAuxiliaryKey;
        }

        public AuxiliaryType AuxiliaryType { get; }
        public ModifierAuxiliaryKey Key { get; }

        public bool Equals(AuxiliaryLabelSelection? other)
        {
            if (ReferenceEquals(this, other))
                return true;

            if (other is null)
                return false;

            return AuxiliaryType == other.AuxiliaryType && Key == other.Key;
        }

        public override bool Equals(object? obj) => obj is AuxiliaryLabelSelection x && Equals(x);
        /// <summary>
        /// Hashes only the key, while Equals also compares the type. Selections that differ only in
        /// type share a hash but still compare unequal, which the hash contract allows.
        /// </summary>
        public override int GetHashCode() => -1255677285 + Key.GetHashCode();
        public bool HasAuxiliaryType(AuxiliaryType auxiliaryType)
        {
            return auxiliaryType == AuxiliaryType;
        }
        /// <summary>
        /// An iterator that yields exactly the stored key, even when the definition is null or
        /// lacks that key. Its body runs only once the result is enumerated.
        /// </summary>
        public IEnumerable<ModifierAuxiliaryKey> ResolveAuxiliaryKeys(IPlotDefinition? definition)
        {
            yield return Key;
        }
    }
}
