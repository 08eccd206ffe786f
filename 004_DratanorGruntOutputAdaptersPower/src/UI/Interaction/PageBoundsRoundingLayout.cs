/*
 * Snaps a bounds rectangle to whole device pixels at the given scale and returns a matrix that
 * maps the original rectangle onto the snapped one.
 */
using System;
using System.Windows;
using X = System.Windows.Media;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.UI.Interaction
{
    public sealed class  PageBoundsRoundingLayout : Oak.UI.IPageBoundsRoundingLayout
    {
        public X.Matrix CalculateTransform(double scale, Rect bounds)
        {
            var tx = (float)Math.Round(bounds.X * scale) / scale;
            var ty = (float)Math.Round(bounds.Y * scale) / scale;
            var bx = (float)Math.Round(bounds.Right * scale - 1) / scale;
            var by = (float)Math.Round(bounds.Bottom * scale - 1) / scale;

            // The width spans from the snapped left edge to one pixel past the last snapped pixel.
            // For scale 2, X 0.3 and Width 10: tx is 0.5, bx is 10, and sx is (10 + 0.5 - 0.5) /
            // 10 = 1.
            var sx = (bx + 1.0d / scale - tx) / bounds.Width;
            var sy = (by + 1.0d / scale - ty) / bounds.Height;
            
            var outputMatrix = X.Matrix.Identity;
            // Prepending reverses the order in which the steps apply: a point is first moved to
            // the origin, then scaled, and then placed at (tx, ty).
            outputMatrix.TranslatePrepend(tx, ty);
            outputMatrix.ScalePrepend(sx, sy);
            outputMatrix.TranslatePrepend(-bounds.X, -bounds.Y);

            return outputMatrix;
        }
    }
}
