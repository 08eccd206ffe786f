/*
 * Draws a five-sided outline from fixed fractions of the bounding box, so the vertices stretch
 * with the box. It has no adjustment handle. The path is widened, given selection points and
 * transformed like the other outline shapes.
 */
using static Dratanor.PowerPoint.Augmentation.Shapes.AutoShapes;
using System;
using System.Windows;
using System.Windows.Media;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.UI.Interaction
{
    internal sealed class RegularPentagonGeometry : RotatableOutlineGeometry
    {
        private readonly RegularPentagon _pentagon;

        public RegularPentagonGeometry(RegularPentagon pentagon, float lineWeight, float rotation) 
            : base(lineWeight, rotation)
        {
            _pentagon = pentagon ?? throw new ArgumentNullException(nameof(pentagon));
        }

        /// <summary>
        /// Maps fractions of width and height onto the box: (0.5, 0) in a box at (10, 20) sized 100
        /// by 50 is (60, 20).
        /// </summary>
        private Point PointFromPercentage(double xPercentage, double yPercentage, Rect boundingBox)
        {
            return new Point(boundingBox.Left + boundingBox.Width * xPercentage, boundingBox.Top + boundingBox.Height * yPercentage);
        }

        public override Geometry GetAdjustmentPointGeometry(GeometryPackage geometryPackage)
        {
            return Geometry.Empty;
        }

        public override Geometry MakeGeometry(GeometryPackage geometryPackage)
        {
            var boundingBox = geometryPackage.BoundingBox;
            // Vertices run clockwise on screen from the top middle. The right-edge point sits at
            // 0.382 of the height, the two bottom points at 0.809 and 0.192 of the width, and the
            // left-edge point at 0.382 again. In a 100 by 100 box at the origin they are (50,0),
            // (100,38.2), (80.9,100), (19.2,100) and (0,38.2).
            var startPoint = PointFromPercentage(0.5, 0, boundingBox);

            var segments = new LineSegment[]
            {
                new(PointFromPercentage(1, 0.382, boundingBox), true),
                new(PointFromPercentage(0.809, 1, boundingBox), true),
                new(PointFromPercentage(0.192, 1, boundingBox), true),
                new(PointFromPercentage(0, 0.382, boundingBox), true)
            };

            var pathFigure = new PathFigure(startPoint, segments, true);
            Geometry geometry = new System.Windows.Media.PathGeometry(new[] { pathFigure });

            geometry = AddOutline(geometry);
            geometry = AddSelectionPoints(geometry, geometryPackage);
            geometry = AddAdjustmentPoints(geometry, geometryPackage);

            geometry.Transform = GetTransforms(geometryPackage);

            return geometry;
        }
    }
}
