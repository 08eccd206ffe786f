/*
 * Five-pointed star shape inside a rectangle. TryWritePoints places the points on a circle whose
 * radius is half the smaller side. It then reorders them so that consecutive points skip one tip,
 * and centres their own box on the origin. GetStarPoints wraps that call in a fresh array. Data is
 * always null and the border is solid.
 */
using Dratanor.Elements.Primitives;
using Dratanor.Library.Extensions;
using Dratanor.Library.Geometry;
using static Dratanor.Library.Validation;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Dratanor.Elements.Artifacts
{
    public class StarArtifact : IShapeArtifact
    {
        private const byte c_typeIdentifier = 17;
        public const int Teeth = 5;

        public StarArtifact(Rectangle bounds, int zOrder, IBrush fill, Pen stroke)
        {
            if (Rectangle.IsNaN(bounds))
                throw new ArgumentException("Cannot be NaN", nameof(bounds));

            if (Rectangle.IsInfinity(bounds))
                throw new ArgumentException("Cannot be Infinity", nameof(bounds));

            Bounds = bounds;
            ZOrder = zOrder;
            Fill = fill;
            Stroke = stroke;
            BorderStyle = Line.Solid;
        }

        public Line BorderStyle { get; }
        public Rectangle Bounds { get; }
        public object? Data => null;

        public IBrush Fill { get; }

        public Pen Stroke { get; }

        public int ZOrder { get; }
        public void BuildHash(ArtifactHashBuilder builder)
        {
            builder.Write(c_typeIdentifier);
            builder.Write(Bounds);
            builder.Write(Fill);
            builder.Write(Stroke.Thickness);
            builder.Write(Stroke.Color);
            if (!BorderStyle.IsSolid)
                builder.Write(BorderStyle);
        }

        public Rectangle GetDrawBounds()
        {
            return Bounds.Inflate(Stroke.Thickness / 2);
        }

        /// <summary>
        /// The array always has Teeth slots, so the write succeeds and the returned points are
        /// already centred.
        /// </summary>
        public IEnumerable<Point> GetStarPoints()
        {
            var points = new Point[Teeth];
            TryWritePoints(points, out _);
            return points;
        }

        public bool TryWritePoints(Span<Point> points, out int written)
        {
            // A span of any other length is rejected with nothing written, and its contents are
            // left untouched.
            if (points.Length != Teeth)
            {
                written = 0;
                return false;
            }

            const int teeth = Teeth;
            written = teeth;

            // Bounds of 100x80 give a radius of 40, so the star fits the smaller side.
            double radius = Math.Min(Bounds.Width, Bounds.Height) / 2;
            int evenIndex = 0;
            // teeth / 2 + 1 is 3, the number of even teeth, so teeth 1 and 3 go to slots 3 and 4.
            // This equals the even count only while Teeth is odd.
            int oddIndex = teeth / 2 + 1;
            double step = 2 * Math.PI / teeth;

            for (int tooth = 0; tooth < teeth; tooth++)
            {
                // Each tooth advances by 72 degrees: 0, 72, 144, 216, 288. After the
                // reordering the span holds 0, 144, 288, 72, 216, which traces the star.
                var (x, y) = Math.SinCos(tooth * step);
                x *= radius;
                // SinCos returns the sine first, so tooth 0 lands at (0, -radius) and tooth 1 at
                // about (0.95r, -0.31r).
                y *= -radius;

                if (tooth % 2 == 0)
                {
                    points[evenIndex++] = new Point(x, y);
                }
                else
                {
                    points[oddIndex++] = new Point(x, y);
                }
            }

            // With radius 40 the tips span y from -40 to about 32.4 (40 × cos 36°). The box centre
            // is therefore about -3.8, and every point moves down by that much; x is already
            // symmetric.
            var bounds = Rectangle.From(points);
            // Every point is shifted so that the points' own box is centred on the origin; the
            // renderer moves them to the centre of the bounds.
            for (var index = 0; index < points.Length; index++)
            {
                points[index] = new Point(points[index].X - bounds.CenterX, points[index].Y - bounds.CenterY);
            }

            return true;
        }
    }
}
