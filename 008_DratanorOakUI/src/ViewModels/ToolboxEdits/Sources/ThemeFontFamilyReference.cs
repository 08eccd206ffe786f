using Dratanor.Foundation;
using Dratanor.Library.Serializable.Typography;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.OptionProviders;

namespace Dratanor.Oak.UI.ViewModels.ToolboxEdits.Sources
{
    /// <summary>
    /// The font of the page's theme: choosing it resolves the font from the presentation, so its
    /// key is the presentation key. The font family is missing when the repository does not hold
    /// the theme's font.
    /// </summary>
    public sealed class ThemeFontFamilyReference : IFontFamilyReference
    {
        public ThemeFontFamilyReference(string displayName, Maybe<ImmutableFontFamily> fontFamily)
        {
            DisplayName = displayName;
            FontFamily = fontFamily;
        }

        public string DisplayName { get; }

        public Maybe<ImmutableFontFamily> FontFamily { get; }

        public FontFamilyKey Key => FontFamilyKey.ResolveFromPresentation;
    }
}
