/*
 * Color theme with a fixed list of ten colors. The group is built once in the constructor and
 * returned unchanged on every call, with no refresh, unlike the recent and scheme-based themes.
 */
namespace Dratanor.Grunt.OutputAdapters.PowerPoint.V2.Theming {
    using System;
    using System.Collections.Generic;
    using System.Windows.Media;
    using Oak.Core.Theming;

    /// <summary>
    /// Standard color theme from PowerPoint
    /// </summary>
    internal sealed class StandardColorTheme : IColorTheme {
        private readonly ColorGroup _colorGroup;
        private readonly string _name;

        /// <inheritdoc />
        public StandardColorTheme(string name) {
            _name = name ?? throw new ArgumentNullException(nameof(name));

            var colors = GetStandardColors();
            _colorGroup = new ColorGroup(colors);
        }

        /// <inheritdoc />
        public string Name => _name;

        /// <summary>
        /// Lazy iterator that yields ten fixed RGB colors, each fully opaque because Color.FromRgb
        /// sets alpha to 255, in the order they appear in the group.
        /// </summary>
        private IEnumerable<IColorPack> GetStandardColors() {
            yield return new DefaultColorPack(Color.FromRgb(192, 0, 0));
            yield return new DefaultColorPack(Color.FromRgb(255, 0, 0));
            yield return new DefaultColorPack(Color.FromRgb(255, 192, 0));
            yield return new DefaultColorPack(Color.FromRgb(255, 255, 0));
            yield return new DefaultColorPack(Color.FromRgb(146, 208, 80));
            yield return new DefaultColorPack(Color.FromRgb(0, 176, 80));
            yield return new DefaultColorPack(Color.FromRgb(0, 176, 240));
            yield return new DefaultColorPack(Color.FromRgb(0, 112, 192));
            yield return new DefaultColorPack(Color.FromRgb(0, 32, 96));
            yield return new DefaultColorPack(Color.FromRgb(112, 48, 160));
        }

        /// <inheritdoc />
        public IColorGroup GetColorGroup() {
            // Nothing is re-read here, so repeated calls return the identical group with identical
            // colors.
            return _colorGroup;
        }
    }
}
