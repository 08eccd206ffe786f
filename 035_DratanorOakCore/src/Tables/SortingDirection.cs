/*
 * Sort order, ascending or descending, with Ascending as the zero value.
 */
namespace Dratanor.Oak.Core.Tables;

public enum SortingDirection
{
	Ascending,
	Descending
}
