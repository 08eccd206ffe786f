/*
 * Color theme that holds only a name and always returns the same color group with no packs in it;
 * FallbackThemeProvider uses it as its default colors.
 */
using Dratanor.Oak.Core.Theming;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.V2.Theming
{
    internal class FallbackColorTheme : IColorTheme
    {
        private IColorGroup _colorGroup = new ColorGroup(new IColorPack[0]);

        public FallbackColorTheme(string name)
        {
            this.Name = name;
        }

        public string Name { get; }

        public IColorGroup GetColorGroup()
        {
            return this._colorGroup;
        }
    }
}
