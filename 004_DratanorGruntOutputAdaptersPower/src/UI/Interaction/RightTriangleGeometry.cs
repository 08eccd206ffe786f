/*
 * Builds a right triangle whose right angle sits at the bounding box's bottom-left corner. It then
 * adds the outline and selection points through the base class and applies the base class's
 * transforms to the result.
 */
using System.Windows.Media;
using System.Windows;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.UI.Interaction
{
    internal sealed class RightTriangleGeometry : RotatableOutlineGeometry
    {
        public RightTriangleGeometry(float lineWeight, float rotation) : base(lineWeight, rotation)
        {
        }

        public override Geometry GetAdjustmentPointGeometry(GeometryPackage geometryPackage)
        {
            // This shape has no adjustment handle, so an empty geometry is returned.
            return Geometry.Empty;
        }

        public override Geometry MakeGeometry(GeometryPackage geometryPackage)
        {
            var area = geometryPackage.BoundingBox;

            var segment1 = new LineSegment(area.BottomRight, isStroked: true);
            var segment2 = new LineSegment(area.TopLeft, isStroked: true);

            var figure = new PathFigure(start: area.BottomLeft,
                                        segments: new[] { segment1, segment2 },
                                        closed: true);

            Geometry triangle = new PathGeometry(new[] { figure });

            triangle = this.AddOutline(triangle);
            triangle = this.AddSelectionPoints(triangle, geometryPackage);
            // The transform is set last on the combined result, so it covers the outline and
            // selection points added above.
            triangle.Transform = this.GetTransforms(geometryPackage);

            return triangle;
        }

    }
}
