/*
 * Axis rendering choices held as powers of two, 2 and 4, so they can be combined bitwise.
 */
using System;

namespace Dratanor.Oak.Core.PlotRendering;

[Obsolete("Migrate away from this")]
public enum CategoryAxisRenderingOptions
{
    Labels = 1 << 1,
    Gridlines = 1 << 2
}
