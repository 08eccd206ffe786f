using System;

namespace Dratanor.Oak.UI.Enums
{
	/// <summary>
	/// Flags-enum to describe the selection-behaviors
	/// </summary>
	[Flags]
	public enum ShapeSelectionTrait
	{
		/// <summary>
		/// Select nothing
		/// </summary>
		None = 0,

		/// <summary>
		/// Select all shapes with same type
		/// </summary>
		SameType = 1 << 0,

		/// <summary>
		/// Select all shapes with same size
		/// </summary>
		SameSize = 1 << 1,

		/// <summary>
		/// Select all shapes with same color
		/// </summary>
		SameColor = 1 << 2,

		/// <summary>
		/// Select all shapes with same outline
		/// </summary>
		SameOutline = 1 << 3,

		/// <summary>
		/// Combination of all traits
		/// </summary>
		All = SameType | SameSize | SameColor | SameOutline
	}
}
