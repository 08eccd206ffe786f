/*
 * Triangle shape fitted to a rectangle, with a fill, a stroke and a solid border style. The
 * constructor rejects NaN or infinite bounds and stores the rest as given. The draw bounds add
 * half the stroke thickness to the rectangle.
 */
using Dratanor.Elements.Primitives;
using Dratanor.Library.Extensions;
using Dratanor.Library.Geometry;
using static Dratanor.Library.Validation;
using System;

namespace Dratanor.Elements.Artifacts
{
    public class TriangleArtifact : IShapeArtifact
    {
        private const byte c_typeIdentifier = 8;

        public TriangleArtifact(Rectangle bounds, int zOrder, IBrush fill, Pen stroke, object? data = null)
        {
            if (Rectangle.IsNaN(bounds))
                throw new ArgumentException("Cannot be NaN", nameof(bounds));

            if (Rectangle.IsInfinity(bounds))
                throw new ArgumentException("Cannot be Infinity", nameof(bounds));

            Bounds = bounds;
            ZOrder = zOrder;
            Fill = fill;
            Stroke = stroke;
            Data = data;
            BorderStyle = Line.Solid;
        }

        public Line BorderStyle { get; }

        public Rectangle Bounds { get; }

        public object? Data { get; }

        public IBrush Fill { get; }

        public Pen Stroke { get; }

        public int ZOrder { get; }

        /// <summary>
        /// Unlike the other shapes here, the stroke is written as one value rather than as separate
        /// thickness and colour.
        /// </summary>
        public void BuildHash(ArtifactHashBuilder builder)
        {
            builder.Write(c_typeIdentifier);
            builder.Write(Bounds);
            builder.Write(Fill);
            builder.Write(Stroke);
            if (!BorderStyle.IsSolid)
                builder.Write(BorderStyle);
        }

        public Rectangle GetDrawBounds()
        {
            return Bounds.Inflate(Stroke.Thickness / 2);
        }
    }
}
