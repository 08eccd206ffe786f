/*
 * Exposes one row of a range as an IRow by handing back the wrapped internal range.
 */
namespace Dratanor.Excel.Augmentation
{
	internal sealed class Row : IRow
	{
		private readonly IRangeInternal _rangeInternal;

		public Row(IRangeInternal rangeInternal) => _rangeInternal = rangeInternal;

		public IRange Range => _rangeInternal;
	}
}
