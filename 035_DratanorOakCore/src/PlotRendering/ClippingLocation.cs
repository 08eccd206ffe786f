/*
 * Flags for clipping locations; Minimum | Maximum is 3, and None is 0.
 */
namespace Dratanor.Oak.Core.PlotRendering;

using System;

[Flags]
public enum ClippingLocation
{
	None = 0,
	Minimum = 1,
	Maximum = 2,
	Break = 4,
}
