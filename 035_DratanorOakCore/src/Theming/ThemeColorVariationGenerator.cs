using System;

using Grunt.Chromatics;

namespace Dratanor.Oak.Core.Theming;

/// <summary>
/// The host's five theme colour variations of a base colour: each a tint (towards white) or a shade
/// (towards black) of its lightness, the modifiers chosen by how light the base colour is, as
/// <see cref="ColorGenerator"/> chooses them.
/// </summary>
public sealed class ThemeColorVariationGenerator : IThemeColorVariationGenerator
{
    private static float[] GetTintOrShadeModifiers(double lightness)
    {
        if (lightness < 0.001) return [0.5f, 0.35f, 0.25f, 0.15f, 0.05f];
        if (lightness < 0.2) return [0.9f, 0.75f, 0.5f, 0.25f, 0.1f];
        if (lightness <= 0.8) return [0.8f, 0.6f, 0.4f, -0.25f, -0.5f];
        if (lightness <= 0.999) return [-0.1f, -0.25f, -0.5f, -0.75f, -0.9f];
        return [-0.05f, -0.15f, -0.25f, -0.35f, -0.5f];
    }

    public ThemeColor GenerateVariation(Color baseColor, ThemeBaseIndex baseIndex, ThemeVariationIndex variationIndex)
    {
        if (variationIndex == ThemeVariationIndex.BaseColor)
        {
            return new ThemeColor(baseColor, baseIndex, variationIndex, 0);
        }

        // Hue, saturation and lightness of the base colour.
        double r = baseColor.R / 255d, g = baseColor.G / 255d, b = baseColor.B / 255d;
        double max = Math.Max(r, Math.Max(g, b)), min = Math.Min(r, Math.Min(g, b)), chroma = max - min;
        double hue = chroma == 0 ? 0 : max == r ? 60 * ((g - b) / chroma) : max == g ? 60 * ((b - r) / chroma + 2) : 60 * ((r - g) / chroma + 4);
        double lightness = (max + min) / 2;
        double saturation = lightness <= 0 || lightness >= 1 ? 0 : chroma / (1 - Math.Abs(2 * lightness - 1));

        // A positive modifier moves the lightness that fraction of the way to white, a negative one
        // takes that fraction of it away.
        var modifier = GetTintOrShadeModifiers(lightness)[(int)variationIndex - 1];
        double l = Math.Clamp(modifier >= 0 ? lightness + (1 - lightness) * modifier : lightness * (1 + modifier), 0, 1);
        double v = l + saturation * Math.Min(l, 1 - l);
        double s = v <= 0 ? 0 : 2 * (1 - l / v);
        return new ThemeColor(new HsvColor(hue, s, v).ToRgbColor(), baseIndex, variationIndex, modifier);
    }
}
