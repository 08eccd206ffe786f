/*
 * Resolves an icon to its PNG and SVG file paths.
 */
using Dratanor.Library.Meta;

namespace Dratanor.Oak.UI.Icons
{
    public interface IIconLibrary
    {
        string GetPngFilePath(AbstractIcons icon);
        string GetSvgFilePath(AbstractIcons icon);
    }
}
