/*
 * Selects the label of one category, identified by its structure dimension key; equality and the
 * hash both depend only on that key.
 */
using System;
using Dratanor.Oak.Core.Tables;

namespace Dratanor.Oak.Core.SelectionSystem
{
    public class CategoryLabelSelection : ILabelSelection, IEquatable<CategoryLabelSelection>
    {
        public CategoryLabelSelection(StructureDimensionKey categoryKey) : base()
        {
            CategoryKey = categoryKey;
        }

        public StructureDimensionKey CategoryKey { get; }

        public bool Equals(CategoryLabelSelection? other)
        {
            if (ReferenceEquals(this, other))
                return true;

            if (other is not CategoryLabelSelection categoryLabel)
                return false;

            return CategoryKey == categoryLabel.CategoryKey;
        }

        public override bool Equals(object? obj) => obj is CategoryLabelSelection x && Equals(x);
        /// <summary>
        /// A fixed seed is added to the key's hash, so equal keys always give equal hashes.
        /// </summary>
        public override int GetHashCode() => -1212999560 + CategoryKey.GetHashCode();
    }
}
