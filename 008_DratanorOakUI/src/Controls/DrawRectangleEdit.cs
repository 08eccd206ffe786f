/*
 * Draws a red outline in image coordinates. The integer rectangle is copied into a double Rect for
 * DrawRectangle. Only a band around the outline in screen space counts as hovering.
 */
using System.Windows;
using System.Windows.Media;

namespace Dratanor.Oak.UI.Controls {
    public class DrawRectangleEdit : ImageSnippetEditOperation {
        private const int c_borderThickness = 3;
        private Rect _imageEditArea;

        public DrawRectangleEdit(Int32Rect screenEditArea, Int32Rect imageEditArea) : base(
            screenEditArea) {
            _imageEditArea = new Rect {
                X = imageEditArea.X,
                Y = imageEditArea.Y,
                Width = imageEditArea.Width,
                Height = imageEditArea.Height
            };
        }

        public void Apply(DrawingContext context) {
            context.DrawRectangle(Brushes.Transparent, new Pen(Brushes.Red, c_borderThickness), _imageEditArea);
        }

        /// <summary>
        /// A point hits when it lies within 9 units of an edge on either side. For X=100 and
        /// Width=50, X values from 91 up to 158 pass the outer test. X values above 109 and up to
        /// 141 fall in the inner region and are excluded.
        /// </summary>
        public override bool IsMouseInsideSelection(Point mousePosition) {
            var tolerance = 9;
            var isMouseInsideOuterVolume =
                mousePosition.X >= ScreenEditArea.X - tolerance &&
                mousePosition.X < ScreenEditArea.X + ScreenEditArea.Width + tolerance &&
                (mousePosition.Y >= ScreenEditArea.Y - tolerance &&
                 mousePosition.Y < ScreenEditArea.Y + ScreenEditArea.Height + tolerance);

            var isMouseInsideInnerVolume =
                mousePosition.X > ScreenEditArea.X + tolerance &&
                mousePosition.X <= ScreenEditArea.X + ScreenEditArea.Width - tolerance &&
                mousePosition.Y > ScreenEditArea.Y + tolerance &&
                mousePosition.Y <= ScreenEditArea.Y + ScreenEditArea.Height - tolerance;

            return isMouseInsideOuterVolume && !isMouseInsideInnerVolume;
        }
    }
}
