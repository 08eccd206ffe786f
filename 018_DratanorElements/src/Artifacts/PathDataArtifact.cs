/*
 * Places a PathData geometry on a surface at a position and scale, with fill, stroke, line style
 * and end caps, and exposes it both as a render artifact and through IPathArtifact. Two factories
 * fix the scale: one keeps it at 1 and the other fits the path to a rectangle. The constructor
 * rejects a NaN or infinite position or scale, and a null fill or path, before it stores anything.
 * Every property is get-only, and BuildHash and GetDrawBounds read only the stored values.
 */
using Dratanor.Elements.Primitives;
using Dratanor.Elements.VectorPath;
using Dratanor.Library.Extensions;
using Dratanor.Library.Geometry;
using static Dratanor.Library.MathUtility;
using Dratanor.Library;
using static Dratanor.Library.Validation;
using System;
using System.Linq;

namespace Dratanor.Elements.Artifacts
{
    public interface IPathArtifact
    {
        LineCap EndCap { get; }
        IBrush Fill { get; }
        FillRule FillRule { get; }
        bool IsEmpty { get; }
        Line Line { get; }

        IPathGeometry Path { get; }
        Point Position { get; }
        double Scale { get; }
        LineCap StartCap { get; }
        Pen Stroke { get; }
    }

    public sealed class PathDataArtifact : IRenderArtifact, IPathArtifact
    {
        private const byte c_typeIdentifier = 25;

        /// <summary>
        /// Keeps the path at its own size (scale 1), with a solid line and flat caps.
        /// </summary>
        public static PathDataArtifact Create(Point topLeft, int zOrder, IBrush fill, Pen stroke, PathData pathGeometry, object? data = null)
        {
            return new PathDataArtifact(topLeft, 1, zOrder, fill, Line.Solid, stroke, pathGeometry, LineCap.Flat, LineCap.Flat, data);
        }

        /// <summary>
        /// Fits the path inside the bounds without distortion. Bounds of 200x100 and a 50x50 path
        /// give min(4, 2) = 2, so the path draws at 100x100 from the top-left corner and is not
        /// centred.
        /// </summary>
        public static PathDataArtifact CreateUniformStretched(Rectangle bounds, int zOrder, IBrush fill, Pen stroke, PathData pathGeometry, object? data = null)
        {
            var scale = Math.Min(bounds.Width / pathGeometry.Width, bounds.Height / pathGeometry.Height);

            return new PathDataArtifact(new Point(bounds.Left, bounds.Top), scale, zOrder, fill, Line.Solid, stroke, pathGeometry, LineCap.Flat, LineCap.Flat, data);
        }

        public PathDataArtifact(Point position, double scale, int zOrder, IBrush fill, Line line, Pen stroke, PathData pathData, LineCap startCap = LineCap.Flat, LineCap endCap = LineCap.Flat, object? data = null)
        {
            if (Point.IsNaN(position))
                throw new ArgumentException("Cannot be NaN", nameof(position));

            if (Point.IsInfinity(position))
                throw new ArgumentException("Cannot be Infinity", nameof(position));

            // The scale is checked after the position, so a bad position is reported first.
            _ = Validation.ValidateArgument(scale, nameof(scale), DoubleValidation.NaN | DoubleValidation.Infinity);

            Position = position;
            Scale = scale;
            ZOrder = zOrder;
            Fill = fill ?? throw new ArgumentNullException(nameof(fill));
            Line = line;
            Stroke = stroke;
            PathData = pathData ?? throw new ArgumentNullException(nameof(pathData));

            StartCap = startCap;
            EndCap = endCap;

            Data = data;
        }

        public object? Data { get; }
        public LineCap EndCap { get; }
        public IBrush Fill { get; }
        /// <summary>
        /// FillRule and IsEmpty forward to PathData, so they always match the geometry.
        /// </summary>
        public FillRule FillRule => PathData.FillRule;
        public bool IsEmpty => PathData.IsEmpty;
        public Line Line { get; }
        public PathData PathData { get; }
        public IPathGeometry Path => PathData;
        public Point Position { get; }
        public double Scale { get; }
        public LineCap StartCap { get; }
        public Pen Stroke { get; }
        public int ZOrder { get; }

        /// <summary>
        /// Writes a type tag, then the placement, fill, line and the stroke's thickness and colour.
        /// Z-order, Data and the caps are not written, so artifacts that differ only in those
        /// produce the same sequence.
        /// </summary>
        public void BuildHash(ArtifactHashBuilder builder)
        {
            builder.Write(c_typeIdentifier);
            builder.Write(Position);
            builder.Write(Scale);
            builder.Write(Fill);
            builder.Write(Line);
            builder.Write(Stroke.Thickness);
            builder.Write(Stroke.Color);
            builder.Write(PathData);
        }

        /// <summary>
        /// Takes the scaled path size and grows it by half the stroke thickness. Position (10, 10),
        /// a 50x20 path, scale 2 and thickness 4 give a 100x40 box at (10, 10), which is then
        /// passed to Inflate(2).
        /// </summary>
        public Rectangle GetDrawBounds()
        {
            return new Rectangle(Position.X, Position.Y, PathData.Width * Scale, PathData.Height * Scale).Inflate(Stroke.Thickness / 2);
        }
    }
}
