/*
 * An immutable selection of a series label, identified by a series key and a label type. Two
 * selections are equal when both key and type match, and the hash combines both, so instances can
 * act as dictionary or set keys.
 */
using System;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;

namespace Dratanor.Oak.Core.SelectionSystem
{

    public class SeriesLabelSelection : ILabelSelectionWithType, IEquatable<SeriesLabelSelection>
    {
        /// <summary>
        /// Leaving out the type selects SeriesLabelType.Default.
        /// </summary>
        public SeriesLabelSelection(SeriesKey seriesKey) : this(seriesKey, SeriesLabelType.Default) { }
        public SeriesLabelSelection(SeriesKey seriesKey, SeriesLabelType type)
        {
            SeriesKey = seriesKey;
            Type = type;
        }

        public SeriesKey SeriesKey { get; }
        public SeriesLabelType Type { get; }

        public bool Equals(SeriesLabelSelection other)
        {
            // The same reference ends the check early; otherwise null is unequal, and key and type
            // must both match under ==.
            if (ReferenceEquals(this, other))
                return true;
            return other is not null
                && SeriesKey == other.SeriesKey
                && Type == other.Type;
        }

        public override bool Equals(object obj)
        {
            if (obj is SeriesLabelSelection other) 
                return Equals(other);
            return false;
        }

        public override int GetHashCode()
        {
            // unchecked lets the sum wrap around instead of throwing in a checked context.
            return unchecked(-356088729 + SeriesKey.GetHashCode() + Type.GetHashCode());
        }
    }
}
