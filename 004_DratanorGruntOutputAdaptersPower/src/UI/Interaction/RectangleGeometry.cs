/*
 * Produces the geometry of a plain rectangle, which has no adjustment handle and so returns an
 * empty handle geometry.
 */
using System.Windows.Media;
using Dratanor.Library.Extensions;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.UI.Interaction
{
    internal sealed class RectangleGeometry : RectangleBaseGeometry
    {
        private readonly float _lineWeight;

        public RectangleGeometry(float lineWeight, float rotation) 
            : base(lineWeight, rotation)
        {
            _lineWeight = lineWeight;
        }

        public override Geometry GetAdjustmentPointGeometry(GeometryPackage geometryPackage)
        {
            return System.Windows.Media.Geometry.Empty;
        }

        public override Geometry MakeGeometry(GeometryPackage geometryPackage)
        {
            // The box goes to Inflated with half the line weight, so a 4-point stroke gives 2,
            // since a pen's stroke is centred on the edge. No widened outline is added here,
            // unlike the outline-based shapes.
            Geometry geometry = new System.Windows.Media.RectangleGeometry(geometryPackage.BoundingBox.Inflated(_lineWeight / 2));
            geometry = AddSelectionPoints(geometry, geometryPackage);

            geometry.Transform = GetTransforms(geometryPackage);

            return geometry;
        }
    }
}
