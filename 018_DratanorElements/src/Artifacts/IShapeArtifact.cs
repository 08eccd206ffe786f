/*
 * Shape artifact with bounds that adds a border line style and an optional fill and stroke.
 */
using Dratanor.Elements.Primitives;
using Dratanor.Library.Extensions;
using Dratanor.Library.Geometry;

namespace Dratanor.Elements.Artifacts
{
    public interface IShapeArtifact : IBoundedArtifact
    {
        Line BorderStyle { get; }
        IBrush? Fill { get; }
        Pen? Stroke { get; }
    }
}
