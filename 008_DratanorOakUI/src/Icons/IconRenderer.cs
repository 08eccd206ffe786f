using System.Drawing;
using Dratanor.Library.Meta;

namespace Dratanor.Oak.UI.Icons
{
    /// <summary>
    /// Renders an icon as a bitmap (the ribbon's images): its vector path in the given colour where
    /// the geometry library has one, else its SVG file, else its PNG file; an icon found nowhere
    /// gives a blank bitmap of the size asked for.
    /// </summary>
    public sealed class IconRenderer : IIconRenderer
    {
        private readonly IBitmapRenderer _bitmapRenderer;
        private readonly IIconGeometryLibrary _geometryLibrary;
        private readonly IIconLibrary _iconLibrary;

        public IconRenderer(IIconGeometryLibrary geometryLibrary, IIconLibrary iconLibrary, IBitmapRenderer bitmapRenderer)
        {
            _geometryLibrary = geometryLibrary;
            _iconLibrary = iconLibrary;
            _bitmapRenderer = bitmapRenderer;
        }

        public Bitmap Render(AbstractIcons icon, int width, int height, System.Windows.Media.Color color)
        {
            if (_geometryLibrary.TryGetGeometry(icon, out var geometry))
            {
                return _bitmapRenderer.Render(geometry, width, height, color);
            }

            if (_iconLibrary.GetSvgFilePath(icon) is { } svgFilePath)
            {
                return _bitmapRenderer.RenderFromSvg(svgFilePath, width, height);
            }

            if (_iconLibrary.GetPngFilePath(icon) is { } pngFilePath)
            {
                using var image = Image.FromFile(pngFilePath);
                return new Bitmap(image, width, height);
            }

            return new Bitmap(width, height);
        }
    }
}
