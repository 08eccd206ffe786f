/*
 * An IGeometry whose adjustment point method and geometry method both return null for any package.
 */
using System.Windows.Media;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.UI.Interaction
{
    public class NullGeometry : IGeometry
    {
        public Geometry GetAdjustmentPointGeometry(GeometryPackage geometryPackage)
        {
            return null;
        }

        public Geometry MakeGeometry(GeometryPackage geometryPackage)
        {
            return null;
        }
    }
}
