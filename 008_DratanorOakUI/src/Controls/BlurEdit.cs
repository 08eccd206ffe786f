/*
 * Pixelates a rectangle of a bitmap. Apply copies every pixel into an int buffer, ApplyBlur
 * rewrites the pixels inside the image-pixel rectangle, and the whole buffer is written back. The
 * screen rectangle passed to the base class is used only for hit testing and overlay drawing.
 */
using System.Windows;
using System.Windows.Media.Imaging;

namespace Dratanor.Oak.UI.Controls {
    public class BlurEdit : ImageSnippetEditOperation {
        private const int c_blurAmount = 6;
        private Int32Rect _imageEditArea;

        public BlurEdit(Int32Rect screenEditArea, Int32Rect imageEditArea) : base(screenEditArea) {
            _imageEditArea = imageEditArea;
        }

        /// <summary>
        /// Each pixel takes the colour of the top-left pixel of its amount-by-amount block. Blocks
        /// are aligned to the image origin, not to the area: with amount 6, pixel (14, 9) copies
        /// (12, 6). Amounts of 1 or less return at once, because the blocks would be single pixels
        /// or the division would be by zero.
        /// </summary>
        private void ApplyBlur(int[] pixelData, int bufferWidth, Int32Rect area, int amount) {
            if (amount <= 1) return;

            var x0 = area.X;
            var y0 = area.Y;
            var x1 = area.X + area.Width;
            var y1 = area.Y + area.Height;

            for (var y = y0; y < y1; y++) {
                for (var x = x0; x < x1; x++) {
                    var blockX = x / amount * amount;
                    var blockY = y / amount * amount;

                    pixelData[y * bufferWidth + x] = pixelData[blockY * bufferWidth + blockX];
                }
            }
        }

        public void Apply(WriteableBitmap image) {
            var height = image.PixelHeight;
            var width = image.PixelWidth;
            var pixels = new int[width * height];
            // Four bytes per pixel, so each row fills exactly width ints of the buffer.
            var stride = 4 * width;

            image.CopyPixels(pixels, stride, 0);
            ApplyBlur(pixels, width, _imageEditArea, c_blurAmount);
            image.WritePixels(new Int32Rect(0, 0, width, height), pixels, stride, 0);
        }
    }
}
