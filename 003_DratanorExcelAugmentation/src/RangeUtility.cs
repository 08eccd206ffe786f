/*
 * Turns zero-based RangeDefinitions into A1-style addresses using bijective base-26 column
 * letters.
 */
using System;

namespace Dratanor.Excel.Augmentation
{
	public static class RangeUtility
	{
		/// <summary>
		/// Takes a one-based number; for 28, (27 % 26) = 1 gives B, the dividend becomes 27 / 26 =
		/// 1, which gives A, so "AB".
		/// </summary>
		public static string GetA1StyleColumnName(int columnNumber)
		{
			if (columnNumber < 1)
				throw new ArgumentOutOfRangeException($"The column number must be greater than or equal to 1, but was: {columnNumber}");
			var dividend = columnNumber;
			var columnName = string.Empty;
			while (dividend > 0)
			{
				var modulo = (dividend - 1) % 26;
				columnName = Convert.ToChar('A' + modulo) + columnName;
				dividend = (dividend - modulo) / 26;
			}

			return columnName;
		}

		/// <summary>
		/// Adds one to each index and always emits range form, so (0,0,1,2) gives "A1:B3" and one
		/// cell gives "A1:A1".
		/// </summary>
		public static string ToAddress(RangeDefinition rangeDefinition)
		{
			var startColumn = rangeDefinition.StartColumn + 1;
			var startRow = rangeDefinition.StartRow + 1;
			var endColumn = rangeDefinition.EndColumn + 1;
			var endRow = rangeDefinition.EndRow + 1;
			var startAddress = GetA1StyleColumnName(startColumn) + startRow;
			var endAddress = GetA1StyleColumnName(endColumn) + endRow;
			return $"{startAddress}:{endAddress}";
		}
	}
}
