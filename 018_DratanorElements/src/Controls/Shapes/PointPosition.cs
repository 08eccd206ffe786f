/*
 * Names an end of a line: its start or its end.
 */
namespace Dratanor.Elements.Controls.Shapes
{
	public enum PointPosition
	{
		Start,
		End,
	}
}
