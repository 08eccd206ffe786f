/*
 * Base for shapes whose geometry includes a stroke and a rotation. Derived classes build their
 * path, call AddOutline, add selection and adjustment points, then set the transform from
 * GetTransforms. The rotation turns about the bounding box centre and is applied after whatever
 * transform the base class supplies.
 */
using Dratanor.Library.Extensions;
using System.Windows;
using System.Windows.Media;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.UI.Interaction
{
    internal abstract class RotatableOutlineGeometry : BaseGeometry
    {
        private readonly float _lineWeight;
        private readonly float _rotation;

        protected RotatableOutlineGeometry(float lineWeight, float rotation) 
            : base()
        {
            _lineWeight = lineWeight;
            _rotation = rotation;
        }

        private Transform GetRotateTransform(GeometryPackage geometryPackage)
        {
            // Rotations within a small tolerance of zero give no transform, which lets
            // GetTransforms return the base transform alone.
            if (_rotation.IsCloseTo(0.0f, 0.0002220446f))
            {
                return null;
            }

            RotateTransform rotateTransform = null;
            var boundingBox = geometryPackage.BoundingBox;

            var x = boundingBox.Left + boundingBox.Width / 2;
            var y = boundingBox.Top + boundingBox.Height / 2;

            rotateTransform = new RotateTransform(_rotation, x, y);

            return rotateTransform;
        }

        protected Geometry AddOutline(Geometry geometry)
        {
            // Widening with a pen of the line weight gives the area the stroke covers. The union
            // keeps the interior too, so the result covers both. Only the pen's thickness and
            // shape settings affect widening; the brush plays no part.
            var widened = geometry.GetWidenedPathGeometry(new Pen(Brushes.White, _lineWeight));
            geometry = Geometry.Combine(geometry, widened, GeometryCombineMode.Union, System.Windows.Media.Transform.Identity);
            return geometry;
        }

        protected override Transform GetTransforms(GeometryPackage geometryPackage)
        {
            var transform = base.GetTransforms(geometryPackage);
            var rotateTransform = GetRotateTransform(geometryPackage);

            // A TransformGroup applies its children in order, so the base transform comes first
            // and the rotation second. Either may be null; when both are, null is returned.
            if (transform is not null && rotateTransform is not null)
            {
                return new TransformGroup() { Children = { transform, rotateTransform } };
            }
            else
            {
                return transform ?? rotateTransform;
            }
        }
    }
}
