/*
 * Immutable value that pairs a resolved color with the base index and variation index it belongs
 * to, plus a lightness adjustment figure.
 */
using Grunt.Chromatics;

namespace Dratanor.Oak.Core.Theming;

public readonly struct ThemeColor
{
    public ThemeColor(Color color, ThemeBaseIndex baseIndex, ThemeVariationIndex variationIndex, float adjustment)
    {
        Color = color;
        BaseIndex = baseIndex;
        VariationIndex = variationIndex;
        LightnessAdjustment = adjustment;
    }

    public ThemeBaseIndex BaseIndex { get; }

    public Color Color { get; }

    public float LightnessAdjustment { get; }

    public ThemeVariationIndex VariationIndex { get; }
}
