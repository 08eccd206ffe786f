/*
 * Renders an icon as a System.Drawing bitmap in a given color and size.
 */
using System.Windows.Media;
using Dratanor.Library.Meta;

namespace Dratanor.Oak.UI.Icons
{
    public interface IIconRenderer
    {
        System.Drawing.Bitmap Render(AbstractIcons icon, int width, int height, Color color);
    }
}
