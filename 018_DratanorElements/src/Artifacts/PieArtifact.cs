/*
 * Pie slice shape made of a bounding rectangle plus start and end angles, with an optional fill
 * and stroke. The constructor rejects only NaN or infinite bounds and stores the angles as given.
 * The border style is fixed to solid.
 */
using Dratanor.Elements.Primitives;
using Dratanor.Library.Extensions;
using Dratanor.Library.Geometry;
using static Dratanor.Library.Validation;
using System;

namespace Dratanor.Elements.Artifacts
{
    public class PieArtifact : IShapeArtifact
    {
        private const byte c_typeIdentifier = 16;

        public PieArtifact(Rectangle bounds, int zOrder, IBrush? fill, Pen? stroke, double startAngle, double endAngle, object? data = null)
        {
            if (Rectangle.IsNaN(bounds))
                throw new ArgumentException("Cannot be NaN", nameof(bounds));

            if (Rectangle.IsInfinity(bounds))
                throw new ArgumentException("Cannot be Infinity", nameof(bounds));

            Bounds = bounds;
            ZOrder = zOrder;
            Fill = fill;
            Stroke = stroke;
            StartAngle = startAngle;
            EndAngle = endAngle;
            Data = data;
            BorderStyle = Line.Solid;
        }

        public Line BorderStyle { get; }
        public Rectangle Bounds { get; }
        public object? Data { get; }
        public double EndAngle { get; }
        public IBrush? Fill { get; }
        public double StartAngle { get; }
        public Pen? Stroke { get; }
        public int ZOrder { get; }

        /// <summary>
        /// A null stroke adds nothing to the hash, and the border style is written only when it is
        /// not solid.
        /// </summary>
        public void BuildHash(ArtifactHashBuilder builder)
        {
            builder.Write(c_typeIdentifier);
            builder.Write(Bounds);
            builder.Write(Fill);
            if (Stroke != null)
            {
                builder.Write(Stroke.Thickness);
                builder.Write(Stroke.Color);
            }
            builder.Write(StartAngle);
            builder.Write(EndAngle);

            if (!BorderStyle.IsSolid)
                builder.Write(BorderStyle);
        }

        /// <summary>
        /// Without a stroke the bounds are returned unchanged. Otherwise they grow by half the
        /// stroke thickness, so thickness 6 calls Inflate(3).
        /// </summary>
        public Rectangle GetDrawBounds()
        {
            if (Stroke == null)
                return Bounds;

            return Bounds.Inflate(Stroke.Thickness / 2);
        }
    }
}
