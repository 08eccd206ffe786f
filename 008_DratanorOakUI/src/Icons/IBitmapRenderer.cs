/*
 * Renders a geometry in a color, a UIElement, or an SVG file into a System.Drawing bitmap of a
 * given width and height.
 */
using System.Windows;
using System.Windows.Media;
using Dratanor.Library.Meta;

namespace Dratanor.Oak.UI.Icons
{
    public interface IBitmapRenderer
    {
        System.Drawing.Bitmap Render(Geometry geometry, int width, int height, Color color);
        System.Drawing.Bitmap Render(UIElement uiElement, int width, int height);
        System.Drawing.Bitmap RenderFromSvg(string filePath, int width, int height);
    }
}
