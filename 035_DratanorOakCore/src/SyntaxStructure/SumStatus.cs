/*
 * Bit values for sum status: None is 0, Series is 1 and Total is 2, so both together make 3.
 */
namespace Dratanor.Oak.Core.SyntaxStructure;

public enum SumStatus
{
	None = 0,
	Series = 1 << 0,
	Total = 1 << 1
}
