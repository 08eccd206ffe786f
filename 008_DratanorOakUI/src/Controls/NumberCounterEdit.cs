/*
 * Draws a numbered red badge at a clicked point. The constructor treats the selection's top-left
 * corner as the centre, in both image and screen coordinates. The image radius is fixed at 15 and
 * is scaled to screen units. The number comes from a static counter that every Apply call
 * increments across all instances. Numbers therefore follow the order and count of Apply calls,
 * and ResetNumberCounter must run before each redraw pass so that numbering restarts at 1.
 */
using System.Windows;
using System.Windows.Media;

namespace Dratanor.Oak.UI.Controls {
    public class NumberCounterEdit : ImageSnippetEditOperation {
        private static int s_numberCounter = 0;
        private Point _imageEditAreaCenter;
        private double _imageEllipseRadius;
        private Point _screenEditAreaCenter;
        private double _screenEllipseRadius;

        public NumberCounterEdit(Int32Rect screenEditArea, Int32Rect imageEditArea, double screenPerImageScale) : base(screenEditArea) {
            _imageEllipseRadius = 15;

            // The screen radius is the image radius in screen units, by the scale the click was
            // mapped to the image with.
            _screenEllipseRadius = _imageEllipseRadius * screenPerImageScale;

            _imageEditAreaCenter = new Point(imageEditArea.X, imageEditArea.Y);
            _screenEditAreaCenter = new Point(screenEditArea.X, screenEditArea.Y);
        }

        public DrawingContext Apply(DrawingContext context) {
            var formattedText = new FormattedText((++s_numberCounter).ToString(), System.Globalization.CultureInfo.CurrentCulture,
                FlowDirection.LeftToRight, new Typeface("Segoe UI"), 20, Brushes.White, 1.0);
            formattedText.SetFontWeight(FontWeights.Bold);
            formattedText.TextAlignment = TextAlignment.Center;

            // With centred alignment, the text is centred horizontally on the badge, and its top
            // sits one radius above the centre.
            var textPoint = new Point(_imageEditAreaCenter.X, _imageEditAreaCenter.Y - _imageEllipseRadius);

            // From 100 onward the circle grows by 1.3, to a radius of 19.5, to fit three digits.
            var factor = s_numberCounter > 99 ? 1.3 : 1;

            context.DrawEllipse(
                new SolidColorBrush(Colors.Red),
                null, _imageEditAreaCenter, _imageEllipseRadius * factor, _imageEllipseRadius * factor);
            context.DrawText(formattedText, textPoint);

            return context;
        }

        public double GetScreenRadius() {
            return _screenEllipseRadius;
        }

        public override bool IsMouseInsideSelection(Point mousePosition) {
            // Uses the unscaled screen radius, even for enlarged three-digit badges.
            return (mousePosition - _screenEditAreaCenter).Length < _screenEllipseRadius;
        }

        public static void ResetNumberCounter() {
            s_numberCounter = 0;
        }
    }
}
