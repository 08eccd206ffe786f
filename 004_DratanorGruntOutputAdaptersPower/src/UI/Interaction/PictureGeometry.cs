using System.Windows.Media;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.UI.Interaction
{
    /// <summary>
    /// The outline of a picture: the rectangle of its box, rotated and inflated by its line weight.
    /// </summary>
    public sealed class PictureGeometry : IGeometry
    {
        private readonly IGeometry _rectangle;

        public PictureGeometry(float lineWeight, float rotation)
        {
            _rectangle = new RectangleGeometry(lineWeight, rotation);
        }

        public Geometry GetAdjustmentPointGeometry(GeometryPackage geometryPackage) => _rectangle.GetAdjustmentPointGeometry(geometryPackage);

        public Geometry MakeGeometry(GeometryPackage geometryPackage) => _rectangle.MakeGeometry(geometryPackage);
    }
}
