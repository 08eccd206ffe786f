/*
 * Flags with power-of-two values so modes can combine; Absolute carries the Description text
 * Fixed.
 */
namespace Dratanor.Oak.Core.Modification.Modifiers;

using System;
using System.ComponentModel;

[Flags]
public enum CalculationValueMode
{
	[Description("Automatic")]
	Automatic = 1,

	[Description("Fixed")]
	Absolute = 2,

	[Description("Relative")]
	Relative = 4,
}
