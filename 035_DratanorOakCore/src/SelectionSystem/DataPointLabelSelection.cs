/*
 * Selects the label of one data point, identified by its series key and category key, together
 * with a series label type. The two-argument constructor uses SeriesLabelType.Default. Equality
 * requires all three values to match.
 */
using System;
using Dratanor.Oak.Core.Tables;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;

namespace Dratanor.Oak.Core.SelectionSystem
{
    public class DataPointLabelSelection : ILabelSelectionWithType, IEquatable<DataPointLabelSelection>
    {
        public DataPointLabelSelection(SeriesKey seriesKey, StructureDimensionKey categoryKey) : this(seriesKey, categoryKey, SeriesLabelType.Default)
        {
        }

        public DataPointLabelSelection(SeriesKey seriesKey, StructureDimensionKey categoryKey, SeriesLabelType type) : base()
        {
            SeriesKey = seriesKey;
            CategoryKey = categoryKey;
            Type = type;
        }

        public StructureDimensionKey CategoryKey { get; }
        public SeriesKey SeriesKey { get; }
        public SeriesLabelType Type { get; }

        public bool Equals(DataPointLabelSelection? other)
        {
            if (ReferenceEquals(this, other))
                return true;

            if (other is not DataPointLabelSelection valueLabel)
                return false;

            return CategoryKey == valueLabel.CategoryKey && SeriesKey == valueLabel.SeriesKey && Type == valueLabel.Type;
        }
        public override bool Equals(object? obj) => obj is DataPointLabelSelection x && Equals(x);
        /// <summary>
        /// Folds the category key, the series key and the type, in that order, into a fixed seed by
        /// multiply-and-add, so the hash depends on field order. Multiplication wraps on overflow
        /// in the default unchecked context. Two selections with equal fields always produce the
        /// same hash.
        /// </summary>
        public override int GetHashCode()
        {
            int hashCode = 121063303;
            hashCode = hashCode * -1521134295 + CategoryKey.GetHashCode();
            hashCode = hashCode * -1521134295 + SeriesKey.GetHashCode();
            hashCode = hashCode * -1521134295 + Type.GetHashCode();
            return hashCode;
        }
    }
}
