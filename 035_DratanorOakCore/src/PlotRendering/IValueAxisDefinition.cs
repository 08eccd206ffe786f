/*
 * Settings for building a value axis: an overflow flag, axis breaks, and flags for coercing min,
 * max and resolution across vectors. The factory method takes min, max, resolution and an optional
 * break.
 */
using System.Collections.Immutable;
using Dratanor.Oak.Core.Modification;

namespace Dratanor.Oak.Core.PlotRendering;

public interface IValueAxisDefinition
{
    bool AllowOverflow { get; }

    ImmutableArray<ModableAxisBreak> AxisBreaks { get; }

    bool CoerceMaxValueAcrossVectors { get; }

    bool CoerceMinValueAcrossVectors { get; }

    bool CoerceResolutionAcrossVectors { get; }

    IValueAxis CreateValueAxis(double minValue, double maxValue, double resolution, AxisBreak? axisBreak = null);
}
