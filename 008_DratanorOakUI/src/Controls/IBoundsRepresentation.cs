/*
 * Holds a Bounds and a RenderBounds rectangle; WithBounds returns a representation for a given
 * rectangle.
 */
using Dratanor.Library.Geometry;

namespace Dratanor.Oak.UI.Controls
{
    public interface IBoundsRepresentation
    {
        Rectangle Bounds { get; }
        Rectangle RenderBounds { get; }

        IBoundsRepresentation WithBounds(Rectangle bounds);
    }
}
