/*
 * Builds a new PowerPointThemeBaseColorCollection with White as its first argument and ten fixed
 * accent colours kept in the listed order.
 */
using System.Collections.Immutable;
using System.Collections.Generic;
using Dratanor.Oak.Core.Modification.Modifiers.Settings;
using Grunt.Chromatics;
using Dratanor.Oak.Core.Theming.Colors;

namespace Dratanor.Oak.Core.Migrators;

public static class PageSettingsMigrator
{
    public static PowerPointThemeBaseColorCollection CreateDefaultPageColors()
    {
        IEnumerable<Color> accentColors =
        [
            Colors.Black,
            Colors.White,
            Colors.DarkBlue,
            Colors.LightBlue,
            Color.FromRgb(255, 190, 112),
            Color.FromRgb(255, 103, 109),
            Color.FromRgb(10, 60, 71),
            Color.FromRgb(84, 200, 241),
            Color.FromRgb(19, 158, 141),
            Color.FromRgb(52, 231, 126)
        ];

        // The collection expression is typed as IEnumerable, so it is copied into an
        // ImmutableArray for the constructor.
        ImmutableArray<Color> accentColorArray = accentColors.ToImmutableArray();

        return new PowerPointThemeBaseColorCollection(Colors.White, accentColorArray);
    }
}
