/*
 * Renders WPF content to GDI+ bitmaps. An SVG file goes into a view box stretched uniformly, and a
 * geometry goes into a view box as a path filled with one solid colour. Both routes end in the
 * UIElement overload. That overload lays the element out at the requested pixel size and draws it
 * into a 96-DPI premultiplied BGRA target. It then encodes the result as PNG in memory and decodes
 * it back into a System.Drawing bitmap.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using SharpVectors.Converters;
using Brushes = System.Windows.Media.Brushes;
using Image = System.Drawing.Image;
using Size = System.Windows.Size;

namespace Dratanor.Oak.UI.Icons
{
    public sealed class BitmapRenderer : IBitmapRenderer
    {
        public Bitmap RenderFromSvg(string filePath, int width, int height)
        {
            // The Uri constructor needs an absolute path or URI, so a relative file path throws a
            // UriFormatException here.
            var uri = new Uri(filePath);
            var viewBox = new SvgViewbox { Stretch = Stretch.Uniform, Source = uri };

            return Render(viewBox, width, height);
        }

        public Bitmap Render(System.Windows.Media.Geometry geometry, int width, int height, System.Windows.Media.Color color)
        {
            var brush = new SolidColorBrush(color);

            if (brush.CanFreeze)
                brush.Freeze();

            var viewBox = new Viewbox
            {
                Stretch = Stretch.Uniform,
                Margin = new Thickness(width * 0.1),
                Child = new System.Windows.Shapes.Path
                {
                    Data = geometry,
                    Fill = brush
                }
            };

            return Render(viewBox, width, height);
        }

        public Bitmap Render(UIElement uiElement, int width, int height)
        {
            var bitmap = new RenderTargetBitmap(width, height, 96, 96, PixelFormats.Pbgra32);
            // The element must be measured and arranged before rendering, because an element
            // outside a live visual tree has no layout otherwise.
            uiElement.Measure(new Size(width, height));
            uiElement.Arrange(new Rect(0, 0, width, height));
            uiElement.UpdateLayout();
            bitmap.Render(uiElement);

            var encoder = new PngBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(bitmap));

            using (var stream = new MemoryStream())
            {
                encoder.Save(stream);

                // The image is copied into a new Bitmap because a GDI+ image built from a stream
                // needs that stream for its lifetime, and the copy lets both be disposed.
                using (var image = Image.FromStream(stream))
                    return new Bitmap(image);
            }
        }
    }
}
