using System.Collections.Generic;

namespace Dratanor.Office
{
    /// <summary>
    /// The colours of a theme, each under its scheme index.
    /// </summary>
    public interface IThemeColorScheme : IEnumerable<IThemeColor>
    {
        int Count { get; }

        IThemeColor Colors(ThemeColorSchemeIndex index);
    }
}
