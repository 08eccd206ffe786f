/*
 * Builds the theme color for a base color at a given base slot and variation index.
 */
using Grunt.Chromatics;

namespace Dratanor.Oak.Core.Theming;

public interface IThemeColorVariationGenerator
{
    ThemeColor GenerateVariation(Color baseColor, ThemeBaseIndex baseIndex,
        ThemeVariationIndex variationIndex);
}
