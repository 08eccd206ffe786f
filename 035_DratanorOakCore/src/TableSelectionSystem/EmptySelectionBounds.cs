/*
 * A selection containing nothing. It reports every bound as 0, has Cell.None as its input, and
 * equals any other EmptySelectionBounds.
 */
using System;
using Dratanor.Oak.Core.Tables;

namespace Dratanor.Oak.Core.TableSelectionSystem
{
	public struct EmptySelectionBounds : ISelectionBounds, IEquatable<ISelectionBounds>
	{
		public Cell Input => Cell.None;
		public int MaxCol => 0;
		public int MaxRow => 0;
		public int MinCol => 0;
		public int MinRow => 0;

		public bool ContainsEntireColumn(int index, int rowCount) => false;

		public bool ContainsEntireRow(int index, int columnCount) => false;

		public bool Contains(Cell cell) => false;
		public bool Equals(ISelectionBounds other) => other is EmptySelectionBounds;
		public override bool Equals(object obj) => obj is ISelectionBounds other && Equals(other);
		/// <summary>
		/// The hash is built from constant values only, so all instances share one hash, which
		/// agrees with Equals.
		/// </summary>
		public override int GetHashCode() => HashCode.Combine(Input, MaxCol, MaxRow, MinCol, MinRow);
		/// <summary>
		/// Because this throws, MoveInput, which calls WithInput, cannot be used on an empty
		/// selection.
		/// </summary>
		public ISelectionBounds WithInput(Cell input) => throw new NotSupportedException();
	}
}
