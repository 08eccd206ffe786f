/*
 * Flags enum in which FitToContent (3) equals Absolute | FitToSize, and Automatic is 0.
 */
namespace Dratanor.Oak.Core.Modification;

using System;

[Flags]
public enum ModableLengthState
{
	Automatic = 0,
	Absolute = 1,

	FitToSize = 2,

	FitToContent = 3,

	Relative = 4
}
