/*
 * Selects the title of one value axis, identified by its value axis key; equality compares only
 * that key.
 */
using System;
using Dratanor.Oak.Core.Modification.Modifiers;

namespace Dratanor.Oak.Core.SelectionSystem
{
    public class ValueAxisTitleSelection : ILabelSelection, IEquatable<ValueAxisTitleSelection>
    {
        public ValueAxisTitleSelection(ValueAxisKey valueAxisKey) : base()
        {
            ValueAxisKey = valueAxisKey;
        }

        public ValueAxisKey ValueAxisKey { get; }

        public bool Equals(ValueAxisTitleSelection? other)
        {
            if (ReferenceEquals(this, other))
                return true;

            if (other is not ValueAxisTitleSelection valueAxisLabel)
                return false;

            return ValueAxisKey == valueAxisLabel.ValueAxisKey;
        }

        public override bool Equals(object? obj) => obj is ValueAxisTitleSelection x && Equals(x);
        /// <summary>
        /// The seed matches the one in ValueAxisLabelSelection; the type check in Equals(object)
        /// keeps the two kinds apart in hashed collections.
        /// </summary>
        public override int GetHashCode() => -558930714 + ValueAxisKey.GetHashCode();
    }
}
