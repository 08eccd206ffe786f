/*
 * Color theme built from a slide master's theme color scheme, with a new ColorGenerator supplying
 * each color's variations; all other behavior comes from ShowVariationsColorTheme.
 */
namespace Dratanor.Grunt.OutputAdapters.PowerPoint.V2.Theming
{
    using System.Diagnostics.CodeAnalysis;
    using System.Diagnostics.Contracts;
    using Oak.Core.Theming;
    using Dratanor.PowerPoint.Augmentation;
    using Dratanor.Office;

    /// <summary>
    /// Color theme created from theme colors. Uses <see cref="ColorGenerator"/> to generate variations 
    /// </summary>
    internal class DefaultColorTheme : ShowVariationsColorTheme {
        public DefaultColorTheme(
            string name, IThemeColorScheme themeColorScheme) :
            base(name, themeColorScheme, new ColorGenerator()) { }
    }
}
