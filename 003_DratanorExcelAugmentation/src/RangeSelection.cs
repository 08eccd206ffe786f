/*
 * Pairs a range address with a named range as one immutable record with value equality.
 */
namespace Dratanor.Excel.Augmentation
{
	public sealed record RangeSelection(RangeAddressDefinition RangeAddress, NamedRangeDefinition NamedRange);
}
