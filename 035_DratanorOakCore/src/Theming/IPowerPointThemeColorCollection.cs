/*
 * Theme color collection with a background Color and a ThemeColor indexer keyed by two enums. The
 * base index has ten values (0 to 9) and the variation index has six (0 to 5), which gives sixty
 * combinations.
 */
using Grunt.Chromatics;

namespace Dratanor.Oak.Core.Theming
{
    public interface IPowerPointThemeColorCollection : IColorCollection
    {
        Color BackgroundColor { get; }
        ThemeColor this[PowerPointThemeBaseIndex baseIndex, PowerPointThemeVariationIndex variationIndex] { get; }
    }

    public enum PowerPointThemeBaseIndex
    {
        Text1 = 0,
        Background1 = 1,
        Text2 = 2,
        Background2 = 3,
        Accent1 = 4,
        Accent2 = 5,
        Accent3 = 6,
        Accent4 = 7,
        Accent5 = 8,
        Accent6 = 9
    }

    public enum PowerPointThemeVariationIndex
    {
        BaseColor = 0,
        Variation1 = 1,
        Variation2 = 2,
        Variation3 = 3,
        Variation4 = 4,
        Variation5 = 5
    }
}
