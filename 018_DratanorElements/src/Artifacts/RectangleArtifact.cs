/*
 * Axis-aligned rectangle shape with a required fill and stroke and a border line style. Both
 * constructors end in the first one, which rejects NaN or infinite bounds and a null fill or
 * stroke. The hash and the draw bounds depend on the stroke's thickness, and the hash also uses
 * its colour. The border style is hashed only when it is not solid.
 */
using Dratanor.Elements.Primitives;
using Dratanor.Library.Extensions;
using Dratanor.Library.Geometry;
using static Dratanor.Library.Validation;
using System;

namespace Dratanor.Elements.Artifacts
{
    public class RectangleArtifact : IShapeArtifact
    {
        private const byte c_typeIdentifier = 11;

        public RectangleArtifact(Rectangle bounds, int zOrder, IBrush fill, Pen stroke, Line borderStyle, object? data = null)
        {
            if (Rectangle.IsNaN(bounds))
                throw new ArgumentException("Cannot be NaN", nameof(bounds));

            if (Rectangle.IsInfinity(bounds))
                throw new ArgumentException("Cannot be Infinity", nameof(bounds));

            Bounds = bounds;
            ZOrder = zOrder;
            Fill = fill ?? throw new ArgumentNullException(nameof(fill));
            Stroke = stroke ?? throw new ArgumentNullException(nameof(stroke));
            Data = data;

            // Callers that pass null as the fifth argument (meaning no data) bind to this
            // constructor; no border style given means a solid one, as in the overload below.
            BorderStyle = borderStyle ?? Line.Solid;
        }
        /// <summary>
        /// Behaves the same as passing Line.Solid as the border style.
        /// </summary>
        public RectangleArtifact(Rectangle bounds, int zOrder, IBrush fill, Pen stroke, object? data = null)
            : this(bounds, zOrder, fill, stroke, Line.Solid, data)
        {
        }

        public Line BorderStyle { get; }
        public Rectangle Bounds { get; }

        public object? Data { get; }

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

        /// <summary>
        /// Returns the bounds grown by half the stroke thickness, so thickness 2 calls Inflate(1).
        /// </summary>
        public Rectangle GetDrawBounds()
        {
            return Bounds.Inflate(Stroke.Thickness / 2);
        }
    }
}
