/*
 * Font theme read once from a theme font scheme. The Latin entry of the minor font becomes the
 * body font and the Latin entry of the major font becomes the heading font, both at the default
 * ObservableFont size.
 */
namespace Dratanor.Grunt.OutputAdapters.PowerPoint.V2.Theming {
    using System;
    using Library.Fonts;
    using Oak.Core.Theming;
    using Dratanor.PowerPoint.Augmentation;
    using Dratanor.Office;
    using System.Diagnostics.Contracts;
    using System.Windows.Media;

    internal class FontTheme : IFontTheme {
        private readonly IThemeFontScheme _themeFontScheme;
        
        public FontTheme(IThemeFontScheme themeFontScheme) {
            _themeFontScheme = themeFontScheme ?? throw new ArgumentNullException(nameof(themeFontScheme));


            FontFamily minorFont;
            // A missing Latin entry falls back to Arial, so the font family is never built from a
            // null entry's name.
            if (_themeFontScheme.MinorFont.Item(FontLanguageIndex.ThemeLatin) != null)
            {
                minorFont = new FontFamily(_themeFontScheme.MinorFont.Item(FontLanguageIndex.ThemeLatin).Name);
            }
            else
            {
                minorFont = new FontFamily("Arial"); // This is the fallback quidance
            }

            FontFamily majorFont;
            if (_themeFontScheme.MajorFont.Item(FontLanguageIndex.ThemeLatin) != null)
            {
                majorFont = new FontFamily(_themeFontScheme.MajorFont.Item(FontLanguageIndex.ThemeLatin).Name);
            }
            else
            {
                majorFont = new FontFamily("Arial"); // This is the fallback quidance
            }

            // The fonts are fixed when the object is built; a changed scheme needs a new
            // FontTheme, which ThemeProvider creates when a master's theme changes.
            BodyFont = new ObservableFont(minorFont, ObservableFont.DefaultFontSize);
            HeadingFont = new ObservableFont(majorFont, ObservableFont.DefaultFontSize);
        }

        public ObservableFont BodyFont { get; }
        
        public ObservableFont HeadingFont { get; }
    }
}
