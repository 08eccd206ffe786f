/*
 * Exposes one Rectangle as the bounds of the implementing object.
 */
using Dratanor.Library.Geometry;

namespace Dratanor.Oak.Core.Rendering
{
    public interface IGizmoBounds
    {
        Rectangle Bounds { get; }
    }


}
