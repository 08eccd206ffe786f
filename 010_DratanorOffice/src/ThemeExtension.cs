using Dratanor.Foundation;

namespace Dratanor.Office
{
    public static class ThemeExtension
    {
        /// <summary>
        /// The theme's body font (its minor Latin font), which text takes unless told otherwise; a
        /// theme that names none gives no value.
        /// </summary>
        public static Maybe<IThemeFont> GetPrimaryFont(this ITheme theme)
        {
            var font = theme.FontScheme.MinorFont.Item(FontLanguageIndex.ThemeLatin);
            return font == null || string.IsNullOrEmpty(font.Name) ? Maybe<IThemeFont>.Empty : new Maybe<IThemeFont>(font);
        }
    }
}
