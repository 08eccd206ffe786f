/*
 * Rectangle with a radius per corner, given as a Thickness, plus a fill, a stroke and a solid
 * border style. The constructor rejects NaN or infinite bounds and stores everything else as
 * given. The hash includes the corner radius only when it differs from one uniform value, while
 * the draw bounds ignore the radius.
 */
using Dratanor.Elements.Primitives;
using Dratanor.Library.Extensions;
using Dratanor.Library.Geometry;
using static Dratanor.Library.Validation;
using System;

namespace Dratanor.Elements.Artifacts
{
    public class RoundedRectangleArtifact : IShapeArtifact
    {
        private const byte c_typeIdentifier = 22;

        public RoundedRectangleArtifact(Rectangle bounds, Thickness cornerRadius, int zOrder, IBrush fill, Pen stroke, object? data = null)
        {
            if (Rectangle.IsNaN(bounds))
                throw new ArgumentException("Cannot be NaN", nameof(bounds));

            if (Rectangle.IsInfinity(bounds))
                throw new ArgumentException("Cannot be Infinity", nameof(bounds));

            Bounds = bounds;
            CornerRadius = cornerRadius;
            ZOrder = zOrder;
            Fill = fill;
            Stroke = stroke;
            Data = data;
            BorderStyle = Line.Solid;
        }

        public Line BorderStyle { get; }
        public Rectangle Bounds { get; }
        public Thickness CornerRadius { get; }

        public object? Data { get; }

        public IBrush Fill { get; }

        public Pen Stroke { get; }

        public int ZOrder { get; }

        public void BuildHash(ArtifactHashBuilder builder)
        {
            // The corner radius is written only when it is not a uniform value close to 5.0. A
            // uniform radius of 5 adds nothing to the hash, while a uniform 4, or 5 on only three
            // corners, is written.
            static bool IsDefault(Thickness cornerRadius)
            {
                return cornerRadius.IsUniform && cornerRadius.Left.IsCloseTo(5.0);
            }

            builder.Write(c_typeIdentifier);
            builder.Write(Bounds);

            if (!IsDefault(CornerRadius))
                builder.Write(CornerRadius);

            builder.Write(Fill);
            builder.Write(Stroke.Thickness);
            builder.Write(Stroke.Color);

            if (!BorderStyle.IsSolid)
                builder.Write(BorderStyle);
        }

        /// <summary>
        /// The corner radii don't change the box; it is the bounds grown by half the stroke
        /// thickness.
        /// </summary>
        public Rectangle GetDrawBounds()
        {
            return Bounds.Inflate(Stroke.Thickness / 2);
        }
    }
}
