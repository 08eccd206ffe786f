/*
 * A selection identified by a series key alone; instances with equal keys are equal and hash
 * alike, so they are interchangeable in hashed collections.
 */
using Dratanor.Oak.Core.Modification;
using System;

namespace Dratanor.Oak.Core.SelectionSystem {
	public class SeriesMarkerSelection : IMarkerSelection {
		public SeriesMarkerSelection( SeriesKey seriesKey ) => SeriesKey = seriesKey;
		public SeriesKey SeriesKey { get; }

		public override bool Equals( object obj ) {
			return obj is SeriesMarkerSelection other
				  && SeriesKey.Equals( other.SeriesKey );
		}

		public override int GetHashCode() {
			return -356088729 + SeriesKey.GetHashCode();
		}
	}
}
