/*
 * Groups several single marker selections into one selection that compares by value: two instances
 * are equal when their selections match in the same order, and the hash folds each element in
 * sequence into a seed.
 */
using System.Collections.Immutable;
using System.Linq;

namespace Dratanor.Oak.Core.SelectionSystem {
	public class CompositeMarkerSelection : IMarkerSelection {
		public CompositeMarkerSelection( ImmutableArray<SingleMarkerSelection> markerSelections ) {
			Selections = markerSelections;
		}

		public ImmutableArray<SingleMarkerSelection> Selections { get; }

		public static CompositeMarkerSelection Create( params SingleMarkerSelection[] selections ) {
			return new CompositeMarkerSelection( selections.ToImmutableArray() );
		}

		public override bool Equals( object obj ) {
			return obj is CompositeMarkerSelection other
				  && Selections.SequenceEqual( other.Selections );
		}

		public override int GetHashCode() {
			var hashCode = 1895842178;
			// A default array cannot be enumerated, so it hashes to the bare seed.
			if( Selections.IsDefault ) {
				return hashCode;
			}
			foreach( var selection in Selections ) {
				hashCode = hashCode * -1521134295 + ( selection?.GetHashCode() ?? 0 );
			}
			return hashCode;
		}
	}
}
