/*
 * Byte-backed shapes with explicit numbers; the obsolete Square, RoundedSquare and Circle keep 3
 * to 5, so Hexagon stays 6, and using them raises warnings.
 */
namespace Dratanor.Oak.Core.Modification.Modifiers;

using System;
using System.ComponentModel;

public enum ShapeType : byte
{
	[Description("Ellipse")]
	Ellipse = 0,

	[Description("Rectangle")]
	Rectangle = 1,

	[Description("Rounded Rectangle")]
	RoundedRectangle = 2,

	[Obsolete]
	[Description("Square")]
	Square = 3,

	[Obsolete]
	[Description("Rounded Square")]
	RoundedSquare = 4,

	[Obsolete]
	[Description("Circle")]
	Circle = 5,

	[Description("Hexagon")]
	Hexagon = 6,
}
