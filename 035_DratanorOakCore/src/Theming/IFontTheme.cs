using Dratanor.Library.Fonts;

namespace Dratanor.Oak.Core.Theming
{
    /// <summary>
    /// An object with many <see cref="ObservableFont" /> properties.
    /// </summary>
    public interface IFontTheme
    {
        /// <summary>
        /// Gets the body <see cref="ObservableFont" /> of the theme.
        /// </summary>
        /// <value>The body <see cref="ObservableFont" /> of the theme.</value>
        ObservableFont BodyFont { get; }

        /// <summary>
        /// Gets the heading <see cref="ObservableFont" /> of the theme.
        /// </summary>
        /// <value>The heading <see cref="ObservableFont" /> of the theme.</value>
        ObservableFont HeadingFont { get; }
    }
}
