/*
 * Relative placement, before or after, with Before as the zero value.
 */
namespace Dratanor.Oak.Core.Tables.Dimensions;

public enum Ordering
{
	Before,
	After
}
