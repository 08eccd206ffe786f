/*
 * Builds WPF geometry from a geometry package, either for the package as a whole or for its
 * adjustment points.
 */
using Dratanor.Foundation;
using System.Windows;
using System.Windows.Media;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.UI.Interaction
{
    public interface IGeometry
    {
        Geometry GetAdjustmentPointGeometry(GeometryPackage geometryPackage);
        Geometry MakeGeometry(GeometryPackage geometryPackage);
    }
}
