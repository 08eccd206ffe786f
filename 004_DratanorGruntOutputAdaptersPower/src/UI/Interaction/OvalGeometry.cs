/*
 * Builds an oval's geometry as an ellipse filling the bounding box, grown by half the line weight
 * on every side. It adds selection points and the rotation transform but no adjustment handles.
 */
using System.Windows;
using System.Windows.Media;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.UI.Interaction
{
  internal sealed class OvalGeometry : RotatableOutlineGeometry
  {
    private readonly float _lineWeight;

    public OvalGeometry(float lineWeight, float rotation) : base(lineWeight, rotation)
    {
      _lineWeight = lineWeight;
    }

    public override Geometry GetAdjustmentPointGeometry(GeometryPackage geometryPackage)
    {
      return Geometry.Empty;
    }

    public override Geometry MakeGeometry(GeometryPackage geometryPackage)
    {
      var rect = geometryPackage.BoundingBox;
      // Rect is a value type, so inflating this copy leaves the package's bounding box unchanged.
      // A weight of 4 adds 2 on each side.
      rect.Inflate(_lineWeight / 2, _lineWeight / 2);
      Geometry geometry = new EllipseGeometry(rect);
      geometry = AddSelectionPoints(geometry, geometryPackage);
      geometry.Transform = GetTransforms(geometryPackage);
      return geometry;
    }
  }
}
