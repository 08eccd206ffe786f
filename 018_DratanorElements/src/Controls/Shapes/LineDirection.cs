/*
 * Two-valued direction for a line: increasing or decreasing.
 */
namespace Dratanor.Elements.Controls.Shapes
{
	public enum LineDirection
	{
		Increasing,
		Decreasing
	}
}
