/*
 * Icon geometry lookup: GetGeometry returns the geometry, while TryGetGeometry reports success as
 * a bool and passes the geometry out.
 */
using System.Windows.Media;
using Dratanor.Library.Meta;

namespace Dratanor.Oak.UI.Icons
{
    public interface IIconGeometryLibrary
    {
        Geometry GetGeometry(AbstractIcons icon);
        bool TryGetGeometry(AbstractIcons icon, out Geometry geometry);
    }
}
