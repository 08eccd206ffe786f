/*
 * Wraps another shape's geometry so the whole bounding box also counts as part of the shape. The
 * wrapped geometry is built first. A rectangle over the box takes that geometry's own transform,
 * so both move and rotate together, and is unioned with it. Adjustment handles pass straight
 * through to the wrapped geometry.
 */
using System;
using System.Windows.Media;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.UI.Interaction
{
    public class PlaceholderGeometry : IGeometry
    {
        private readonly IGeometry _containedObjectGeometry;

        public PlaceholderGeometry(IGeometry containedObjectGeometry)
        {
            _containedObjectGeometry = containedObjectGeometry ?? throw new ArgumentNullException(nameof(containedObjectGeometry));
        }

        public Geometry GetAdjustmentPointGeometry(GeometryPackage geometryPackage) => _containedObjectGeometry.GetAdjustmentPointGeometry(geometryPackage);

        public Geometry MakeGeometry(GeometryPackage geometryPackage)
        {
            var containedObjectGeometry = _containedObjectGeometry.MakeGeometry(geometryPackage);
            var rectangle = new System.Windows.Media.RectangleGeometry(geometryPackage.BoundingBox)
            {
                Transform = containedObjectGeometry.Transform
            };
            return Geometry.Combine(rectangle, containedObjectGeometry, GeometryCombineMode.Union, Transform.Identity);
        }
    }
}
