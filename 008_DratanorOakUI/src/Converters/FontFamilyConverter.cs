using System.Windows.Media;
using Dratanor.Foundation;
using Dratanor.Library.Serializable.Typography;

namespace Dratanor.Oak.UI.Converters
{
    /// <summary>
    /// Maps font families between the text model and WPF: a family with no name shows in the given
    /// fallback, and a WPF family read back keeps its own name.
    /// </summary>
    public static class FontFamilyConverter
    {
        public static FontFamily Convert(ImmutableFontFamily fontFamily, FontFamily fallback)
            => string.IsNullOrEmpty(fontFamily?.InvariantName) ? fallback : fontFamily.UnderlyingFontFamily;

        public static Maybe<ImmutableFontFamily> ConvertBack(FontFamily fontFamily)
            => fontFamily == null ? Maybe<ImmutableFontFamily>.Empty : new ImmutableFontFamily(fontFamily);
    }
}
