/*
 * Supplies one shared Theme for every page, for use when a page's own slide master has no theme
 * entry. The theme combines the fixed standard colors, an empty default color group, recent colors
 * taken from the given extra colors, and the shared fallback fonts.
 */
namespace Dratanor.Grunt.OutputAdapters.PowerPoint {
    using Oak.Core.DocumentModel;
    using Oak.Core.Theming;
    using Dratanor.PowerPoint.Augmentation;
    using V2.Theming;

    internal sealed class FallbackThemeProvider : IThemeProvider {
        private const string c_defaultColorThemeName = "Default colors";
        private const string c_recentColorThemeName = "Recent colors";
        private const string c_standardColorThemeName = "Standard colors";

        /// <summary>
        /// Built once in the constructor; GetTheme ignores its page argument and returns this same
        /// instance every time.
        /// </summary>
        private readonly Theme _fallbackTheme;

        public FallbackThemeProvider(IExtraColors extraColors) {
            var standardColorTheme = new StandardColorTheme(c_standardColorThemeName);
            var defaultColorTheme = new FallbackColorTheme(c_defaultColorThemeName);
            var recentColorTheme = new RecentColorTheme(c_recentColorThemeName, extraColors);
            var fontTheme = new FallbackFontTheme();

            _fallbackTheme = new Theme(standardColorTheme, defaultColorTheme, recentColorTheme, fontTheme);
        }

        public Theme GetTheme(PageKey page) {
            return _fallbackTheme;
        }
    }
}
