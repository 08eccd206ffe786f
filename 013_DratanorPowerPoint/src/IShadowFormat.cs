/*
 * Describes a shape's shadow. Every member can be set except ForeColor, whose returned
 * IColorFormat holds the color. The members cover blur, offsets, size, style, type, transparency,
 * obscuring, rotation with the shape, and visibility.
 */
using Dratanor.Office;
using Dratanor.Office.Augmentation;

namespace Dratanor.PowerPoint
{
    public interface IShadowFormat
    {
        float Blur { get; set; }
        IColorFormat ForeColor { get; }
        bool Obscured { get; set; }
        float OffsetX { get; set; }
        float OffsetY { get; set; }
        bool RotateWithShape { get; set; }
        float Size { get; set; }
        ShadowStyle Style { get; set; }
        float Transparency { get; set; }
        ShadowType Type { get; set; }
        bool Visible { get; set; }
    }
}
