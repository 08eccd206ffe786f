/*
 * Three visibility states for a table dimension: hidden, collapsed or visible.
 */
namespace Dratanor.Oak.Core.Tables.Dimensions;

public enum DimensionVisibility
{
	Hidden,
	Collapsed,
	Visible
}
