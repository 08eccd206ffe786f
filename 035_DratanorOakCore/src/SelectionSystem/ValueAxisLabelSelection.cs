/*
 * Selects the labels of one value axis, identified by its value axis key; equality compares only
 * that key.
 */
using System;
using Dratanor.Oak.Core.Modification.Modifiers;

namespace Dratanor.Oak.Core.SelectionSystem
{
    public class ValueAxisLabelSelection : ILabelSelection, IEquatable<ValueAxisLabelSelection>
    {
        public ValueAxisLabelSelection(ValueAxisKey valueAxisKey) : base()
        {
            ValueAxisKey = valueAxisKey;
        }

        public ValueAxisKey ValueAxisKey { get; }

        public bool Equals(ValueAxisLabelSelection? other)
        {
            if (ReferenceEquals(this, other))
                return true;

            if (other is not ValueAxisLabelSelection valueAxisLabel)
                return false;

            return ValueAxisKey == valueAxisLabel.ValueAxisKey;
        }

        public override bool Equals(object? obj) => obj is ValueAxisLabelSelection x && Equals(x);
        /// <summary>
        /// Uses the same seed as ValueAxisTitleSelection, so a label selection and a title
        /// selection on one axis hash alike. They still compare unequal because each Equals(object)
        /// checks its own type.
        /// </summary>
        public override int GetHashCode() => -558930714 + ValueAxisKey.GetHashCode();
    }
}
