/*
 * Color theme that turns each color of a theme color scheme into a pack that also offers
 * variations from a color generator. The scheme is read when the theme is built and read again on
 * every GetColorGroup call, so edits to the scheme show up. Callers always get the same ColorGroup
 * instance, whose colors are swapped in place.
 */
namespace Dratanor.Grunt.OutputAdapters.PowerPoint.V2.Theming {
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.Contracts;
    using System.Linq;
    using System.Windows.Media;
    using Oak.Core.Theming;
    using Dratanor.PowerPoint.Augmentation;
    using Dratanor.Office;
    using Dratanor.PowerPoint.Augmentation.Types;
    using System.Diagnostics.CodeAnalysis;
    using Dratanor.Library.Extensions;
    using Dratanor.Office.Augmentation.Types;

    /// <summary>
    /// Creates a color theme from mutable theme colors, showing variations
    /// </summary>
    public abstract class ShowVariationsColorTheme : IColorTheme {
        private readonly IColorGenerator _colorGenerator;
        private readonly ColorGroup _colorGroup;
        private readonly string _name;
        private readonly IThemeColorScheme _themeColorScheme;

        public ShowVariationsColorTheme(
            string name,
            IThemeColorScheme themeColorScheme,
            IColorGenerator colorGenerator) {
            _name = name ?? throw new ArgumentNullException(nameof(name));
            _themeColorScheme = themeColorScheme ?? throw new ArgumentNullException(nameof(themeColorScheme));
            _colorGenerator = colorGenerator ?? throw new ArgumentNullException(nameof(colorGenerator));

            var colors = GetColors();
            _colorGroup = new ColorGroup(colors);
        }

        public string Name => _name;

        private IEnumerable<IColorPack> GetColors() {
            // Each scheme entry's RGB value is decoded with OfficeRGB.FromBGR and converted to a
            // WPF color, and the scheme's order is kept.
            var colorScheme = _themeColorScheme.Select(x => OfficeRGB.FromBGR(x.RGB).ToColor().ToWpf());

            var solidColors = new List<IColorPack>();

            // Materialized into a list so the scheme is enumerated only once per refresh.
            foreach (var colorSchemeColor in colorScheme) {
                IColorPack pack = new VariationColorPack(colorSchemeColor, _colorGenerator);
                solidColors.Add(pack);
            }

            return solidColors;
        }

        private void RefreshColors() {
            var colors = GetColors();
            _colorGroup.UpdateColors(colors);
        }

        /// <summary>
        /// Every call rebuilds all packs: one pass over the scheme and a new VariationColorPack for
        /// each color.
        /// </summary>
        public IColorGroup GetColorGroup() {
            RefreshColors();
            return _colorGroup;
        }
    }
}
