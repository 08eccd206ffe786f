/*
 * Filled polygon given by an array of points, with an optional fill and no stroke. Its draw bounds
 * are the box around the points. The array is stored as passed, with no null or emptiness check.
 */
using Dratanor.Elements.Primitives;
using Dratanor.Library.Geometry;
using System;
using System.Linq;

namespace Dratanor.Elements.Artifacts
{
    public class PolygonArtifact : IRenderArtifact
    {
        private const byte c_typeIdentifier = 17;

        public PolygonArtifact(int zOrder, IBrush? fill, Point[] points, object? data = null)
        {
            Points = points;
            Data = data;
            ZOrder = zOrder;
            Fill = fill;
        }

        public object? Data { get; }

        public IBrush? Fill { get; }
        public Point[] Points { get; }

        public int ZOrder { get; }

        /// <summary>
        /// Writes the fill and then each point in order, so reordering the points changes the hash.
        /// </summary>
        public void BuildHash(ArtifactHashBuilder writer)
        {
            writer.Write(Fill);

            foreach (var point in Points)
                writer.Write(point);
        }

        /// <summary>
        /// Tracks the extremes of the points: (1, 5), (4, 2) and (3, 7) give a box at (1, 2) of
        /// size 3x5. With no points the infinite seeds remain, and the size comes out as negative
        /// infinity.
        /// </summary>
        public Rectangle GetDrawBounds()
        {
            var minX = double.PositiveInfinity;
            var maxX = double.NegativeInfinity;
            var minY = double.PositiveInfinity;
            var maxY = double.NegativeInfinity;

            foreach (var point in Points)
            {
                minX = Math.Min(point.X, minX);
                maxX = Math.Max(point.X, maxX);
                minY = Math.Min(point.Y, minY);
                maxY = Math.Max(point.Y, maxY);
            }

            return new Rectangle(minX, minY, maxX - minX, maxY - minY);
        }
    }
}
