/*
 * Groups several label selections into one ordered selection. Equality compares the members
 * pairwise in order, so the same members in a different order are unequal. The hash folds in each
 * member in that same order.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;

namespace Dratanor.Oak.Core.SelectionSystem
{
    public class CompositeLabelSelection : ILabelSelection, IEquatable<CompositeLabelSelection>
    {
        /// <summary>
        /// Materialises the sequence once into an immutable array, so later changes to the source
        /// do not affect the selection.
        /// </summary>
        public static CompositeLabelSelection Create(IEnumerable<ILabelSelection> selections) => new(selections.ToImmutableArray());
        public static CompositeLabelSelection Create(params ImmutableArray<ILabelSelection> selections) => new(selections);

        public CompositeLabelSelection(ImmutableArray<ILabelSelection> selections) : base()
        {
            Selections = selections;
        }

        public ImmutableArray<ILabelSelection> Selections { get; }

        public bool Equals(CompositeLabelSelection? other)
        {
            if (ReferenceEquals(this, other))
                return true;

            if (other is not CompositeLabelSelection labelSelection)
                return false;

            return Selections.SequenceEqual(labelSelection.Selections);
        }
        public override bool Equals(object? obj) => obj is CompositeLabelSelection x && Equals(x);
        public override int GetHashCode()
        {
            int hashCode = 1895842178;
            // A default (uninitialised) array cannot be enumerated, so it hashes to the bare seed;
            // null members contribute zero.
            if (!Selections.IsDefault)
            {
                foreach (var selection in Selections)
                    hashCode = hashCode * -1521134295 + (selection?.GetHashCode() ?? 0);
            }
            return hashCode;
        }
        /// <summary>
        /// True when at least one member targets a single point: a category label, a total label or
        /// a data point label. An empty composite returns false.
        /// </summary>
        public bool HasSinglePointTypes()
        {
            return Selections.Any(x => x is CategoryLabelSelection || x is TotalLabelSelection || x is DataPointLabelSelection);
        }
    }
}
