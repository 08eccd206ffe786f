/*
 * Selects series labels of one label type and carries nothing but that type. Equality and
 * HashCode.Combine both use only the type, so selections of the same type are interchangeable as
 * keys.
 */
using System;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;

namespace Dratanor.Oak.Core.SelectionSystem
{
    public class SeriesLabelOfTypeSelection : ILabelSelectionWithType, IEquatable<SeriesLabelOfTypeSelection>
    {
        public SeriesLabelOfTypeSelection(SeriesLabelType type) : base()
        {
            Type = type;
        }

        public SeriesLabelType Type { get; }

        public bool Equals(SeriesLabelOfTypeSelection? other)
        {
            if (ReferenceEquals(this, other))
                return true;

            if (other is not SeriesLabelOfTypeSelection seriesLabel)
                return false;

            return Type == seriesLabel.Type;
        }

        public override bool Equals(object? obj) => obj is SeriesLabelOfTypeSelection x && Equals(x);
        public override int GetHashCode() => HashCode.Combine(Type);
    }
}
