/*
 * Models a crop as the rectangle to keep. Apply paints black over everything outside it. Hit
 * testing is inverted, so the edit counts as under the mouse when the pointer is outside the kept
 * area.
 */
using System.Windows;
using System.Windows.Media;

namespace Dratanor.Oak.UI.Controls {
    public class CropEdit : ImageSnippetEditOperation {
        private Int32Rect _imageEditArea;
        public CropEdit(Int32Rect screenEditArea, Int32Rect imageEditArea) : base(screenEditArea) {
            _imageEditArea = imageEditArea;
        }

        /// <summary>
        /// The left and right bands cover the full height, and the top and bottom bands span only
        /// the kept width. With X=10, Width=30 and width=100, the side bands are 0–10 and 40–100.
        /// </summary>
        public void Apply(DrawingContext context, int width, int height) {
            context.DrawRectangle(Brushes.Black, null, new Rect(0, 0, _imageEditArea.X, height));
            context.DrawRectangle(Brushes.Black, null, new Rect(_imageEditArea.X + _imageEditArea.Width, 0,
                width - _imageEditArea.X - _imageEditArea.Width,
                height));
            context.DrawRectangle(Brushes.Black, null,
                new Rect(_imageEditArea.X, 0, _imageEditArea.Width, _imageEditArea.Y));
            context.DrawRectangle(Brushes.Black, null,
                new Rect(_imageEditArea.X, _imageEditArea.Y + _imageEditArea.Height, _imageEditArea.Width,
                    height - _imageEditArea.Y - _imageEditArea.Height));
        }

        public override bool IsMouseInsideSelection(Point mousePosition) {
            return !base.IsMouseInsideSelection(mousePosition);
        }
    }
}
