/*
 * Derives new rectangles from an existing RangeDefinition without touching a worksheet, always
 * passing corners in the constructor's (start column, start row, end column, end row) order, so
 * callers such as the range-expansion code can step and grow ranges by pure arithmetic.
 */
using System;
using System.Linq;
using Dratanor.Excel.Augmentation;

namespace Dratanor.Excel.Augmentation
{
	public static class RangeDefinitionExtensions
	{
		/// <summary>
		/// Returns the bounding box rather than a true union: (0,0)-(1,1) with (3,3)-(4,4) gives
		/// (0,0)-(4,4), gap included.
		/// </summary>
		public static RangeDefinition ExpandedUnion(this RangeDefinition self, RangeDefinition other)
		{
			var startColumn = Math.Min(self.StartColumn, other.StartColumn);
			var startRow = Math.Min(self.StartRow, other.StartRow);
			var endColumn = Math.Max(self.EndColumn, other.EndColumn);
			var endRow = Math.Max(self.EndRow, other.EndRow);
			return new RangeDefinition(startColumn, startRow, endColumn, endRow);
		}

		public static RangeDefinition GetLastColumn(this RangeDefinition self) => new RangeDefinition(self.EndColumn, self.StartRow,
			self.EndColumn, self.EndRow);

		public static RangeDefinition GetLastRow(this RangeDefinition self) => new RangeDefinition(self.StartColumn, self.EndRow,
			self.EndColumn, self.EndRow);

		public static RangeDefinition Offset(this RangeDefinition self, int columnOffset, int rowOffset) => new RangeDefinition(self.StartColumn + columnOffset,
			self.StartRow + rowOffset, self.EndColumn + columnOffset, self.EndRow + rowOffset);

		public static string ToAddress(this RangeDefinition self) => RangeUtility.ToAddress(self);
	}
}
