/*
 * Font theme whose body and heading fonts are default-constructed ObservableFont instances.
 */
using Dratanor.Library.Fonts;
using Dratanor.Oak.Core.Theming;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.V2.Theming
{
    internal class FallbackFontTheme : IFontTheme
    {
        /// <summary>
        /// Static, so every FallbackFontTheme returns the same two font objects instead of creating
        /// its own.
        /// </summary>
        private static ObservableFont s_bodyFont = new ObservableFont();
        private static ObservableFont s_headingFont = new ObservableFont();
        public ObservableFont BodyFont
        {
            get
            {
                return s_bodyFont;
            }
        }
        public ObservableFont HeadingFont
        {
            get
            {
                return s_headingFont;
            }
        }

        public FallbackFontTheme()
        {
        }
    }
}
