/*
 * Defines color-index and direction enums whose members carry fixed negative numeric values.
 */
namespace Dratanor.Excel
{
	using Microsoft.Office.Interop.Excel;

	public enum ColorIndex
	{
		ColorIndexNone = -4142,
		ColorIndexAutomatic = -4105,
	}
	public enum Direction
	{
		Up = -4162,
		ToRight = -4161,
		ToLeft = -4159,
		Down = -4121,
	}
}
