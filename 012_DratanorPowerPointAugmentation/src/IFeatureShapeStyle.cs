/*
 * Declares a settable ShapeStyleIndex for objects that carry a shape style.
 */
using Dratanor.Office.Augmentation;

namespace Dratanor.PowerPoint.Augmentation
{
    public interface IFeatureShapeStyle
    {
        ShapeStyleIndex ShapeStyle { get; set; }
    }
}
