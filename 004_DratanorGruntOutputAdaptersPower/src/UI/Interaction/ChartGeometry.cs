/*
 * Draws a chart as its plain bounding rectangle with the shared selection handles and flip
 * transform. It supplies an empty adjustment geometry and never calls AddAdjustmentPoints, so a
 * chart shows no adjustment handles.
 */
using System.Windows;
using System.Windows.Media;
using Dratanor.PowerPoint.Augmentation;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.UI.Interaction
{
    internal class ChartGeometry : BaseGeometry
    {
        private readonly float _lineWeight;

        public ChartGeometry(float lineWeight)
        {
            _lineWeight = lineWeight;
        }

        public override Geometry GetAdjustmentPointGeometry(GeometryPackage geometryPackage)
        {
            return Geometry.Empty;
        }

        public override Geometry MakeGeometry(GeometryPackage geometryPackage)
        {
            Geometry geometry = new System.Windows.Media.RectangleGeometry(geometryPackage.BoundingBox);
            geometry = AddSelectionPoints(geometry, geometryPackage);
            // Assigned after wrapping, so the flip applies to the rectangle and its handles
            // together.
            geometry.Transform = GetTransforms(geometryPackage);
            return geometry;
        }
    }
}
