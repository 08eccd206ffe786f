using System.Windows.Media;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.UI.Interaction
{
    /// <summary>
    /// The outline of any other object (group, table, embedded object): its bounding box, with no
    /// adjustment handles.
    /// </summary>
    public sealed class ObjectGeometry : IGeometry
    {
        public Geometry GetAdjustmentPointGeometry(GeometryPackage geometryPackage) => Geometry.Empty;

        public Geometry MakeGeometry(GeometryPackage geometryPackage) => new System.Windows.Media.RectangleGeometry(geometryPackage.BoundingBox);
    }
}
