/*
 * Reports a placeholder's contained ShapeType and its PlaceholderShapeType, and neither can be
 * set.
 */
using Dratanor.Office;

namespace Dratanor.PowerPoint
{
    public interface IPlaceholderFormat
    {
        ShapeType ContainedType { get; }
        PlaceholderShapeType Type { get; }
    }
}
