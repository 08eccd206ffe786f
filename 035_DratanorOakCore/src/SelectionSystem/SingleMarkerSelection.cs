/*
 * A selection identified by a category key paired with a series key; two instances are equal only
 * when both keys match, and they then hash alike.
 */
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Tables;

namespace Dratanor.Oak.Core.SelectionSystem {
	public class SingleMarkerSelection : IMarkerSelection {
		public SingleMarkerSelection( SeriesKey seriesKey, StructureDimensionKey categoryKey ) {
			SeriesKey = seriesKey;
			CategoryKey = categoryKey;
		}

		public StructureDimensionKey CategoryKey { get; }
		public SeriesKey SeriesKey { get; }

		public override bool Equals( object obj ) {
			return (obj is SingleMarkerSelection other)
				  && CategoryKey == other.CategoryKey
				  && SeriesKey == other.SeriesKey;
		}

		public override int GetHashCode() {
			var hashCode = 121063303;
			// Multiplying before each addition makes the order of the two keys matter to the
			// result.
			hashCode = hashCode * -1521134295 + CategoryKey.GetHashCode();
			hashCode = hashCode * -1521134295 + SeriesKey.GetHashCode();
			return hashCode;
		}
	}
}
