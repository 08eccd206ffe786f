using Dratanor.Oak.Core.Plotting;

namespace Dratanor.Oak.Core.Modification;

/// <summary>
/// A stored axis break as the renderers read it: the legacy form (placed by the renderer) or a
/// manual break at a ratio of the axis with a ratio of the axis taken out.
/// </summary>
/// <remarks>
/// The default value is a legacy break with an empty key, so a renderer that takes
/// FirstOrDefault of an empty list sees no manual break.
/// </remarks>
public readonly record struct ModableAxisBreak(
    AxisBreakKey AxisBreakKey,
    AxisBreakMode State,
    double AxisRatio,
    double SizeRatio)
{
    /// <summary>
    /// A legacy break: the renderer places it.
    /// </summary>
    public static ModableAxisBreak Legacy(AxisBreakKey axisBreakKey)
        => new(axisBreakKey, AxisBreakMode.Legacy, 0d, 0d);

    /// <summary>
    /// A manual break at <paramref name="axisRatio"/> of the axis, taking out
    /// <paramref name="sizeRatio"/> of it.
    /// </summary>
    public static ModableAxisBreak Manual(AxisBreakKey axisBreakKey, double axisRatio, double sizeRatio)
        => new(axisBreakKey, AxisBreakMode.Manual, axisRatio, sizeRatio);

    /// <summary>
    /// Reads a stored break: a <see cref="RatioAxisBreak"/> becomes manual, any other kind legacy.
    /// </summary>
    public static ModableAxisBreak From(IAxisBreak axisBreak)
    {
        ArgumentNullException.ThrowIfNull(axisBreak);

        return axisBreak is RatioAxisBreak ratio
            ? Manual(ratio.AxisBreakKey, ratio.AxisRatio, ratio.SizeRatio)
            : Legacy(axisBreak.AxisBreakKey);
    }
}
