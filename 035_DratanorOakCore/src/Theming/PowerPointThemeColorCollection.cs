/*
 * Presents a page's theme colors as a grid addressed by base index and variation index, without
 * storing the grid. Each lookup fetches the base color and asks the variation generator for the
 * requested shade. Instances come only through Create, which forwards to the private constructor.
 * A null generator throws ArgumentNullException, while the base colors are kept as given.
 */
using System;

using Grunt.Chromatics;

namespace Dratanor.Oak.Core.Theming;

public sealed class PowerPointThemeColorCollection : IThemeColorCollection
{
    private readonly Colors.PowerPointThemeBaseColorCollection _baseColors;
    private readonly IThemeColorVariationGenerator _variationGenerator;

    public static PowerPointThemeColorCollection Create(Colors.PowerPointThemeBaseColorCollection baseColors, IThemeColorVariationGenerator variationGenerator)
    {
        return new PowerPointThemeColorCollection(baseColors, variationGenerator);
    }

    private PowerPointThemeColorCollection(Colors.PowerPointThemeBaseColorCollection baseColors, IThemeColorVariationGenerator variationGenerator)
    {
        _baseColors = baseColors;
        _variationGenerator = variationGenerator ?? throw new ArgumentNullException(nameof(variationGenerator));
    }

    /// <summary>
    /// The background comes straight from the base colors, with no variation applied.
    /// </summary>
    public Color BackgroundColor => _baseColors.BackgroundColor;

    public ThemeColor this[ThemeBaseIndex baseIndex, ThemeVariationIndex variationIndex]
    {
        get
        {
            Color baseColor = _baseColors[baseIndex];

            // This is computed again on every access, and nothing is cached between lookups.
            return _variationGenerator.GenerateVariation(baseColor, baseIndex, variationIndex);
        }
    }
}
