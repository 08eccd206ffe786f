using System;
using Dratanor.Oak.Core.Tables;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;

namespace Dratanor.Oak.Core.SelectionSystem
{
    /// <summary>
    /// Selects the label of one scatter point, identified by series and data point key, for one
    /// label type.
    /// </summary>
    public class ScatterDataPointLabelSelection : ILabelSelectionWithType
    {
        public ScatterDataPointLabelSelection(SeriesKey seriesKey, StructureDimensionKey dataPointKey, SeriesLabelType type)
        {
            SeriesKey = seriesKey;
            DataPointKey = dataPointKey;
            Type = type;
        }

        public StructureDimensionKey DataPointKey { get; }
        public SeriesKey SeriesKey { get; }
        public SeriesLabelType Type { get; }

        public bool Equals(ScatterDataPointLabelSelection? other)
        {
            if (ReferenceEquals(this, other))
                return true;

            if (other is not ScatterDataPointLabelSelection valueLabel)
                return false;

            // Matching uses the series key, the data point key and the label type.
            return SeriesKey == valueLabel.SeriesKey && DataPointKey == valueLabel.DataPointKey && Type == valueLabel.Type;
        }

        public override bool Equals(object? obj) => obj is ScatterDataPointLabelSelection x && Equals(x);
        /// <summary>
        /// The hash mixes the same keys and label type that Equals compares.
        /// </summary>
        public override int GetHashCode() => HashCode.Combine(DataPointKey, SeriesKey, Type);
    }
}
