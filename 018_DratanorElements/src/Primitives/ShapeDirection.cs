using System.ComponentModel;

namespace Dratanor.Elements.Primitives
{
    /// <summary>
    /// Specifies the direction of a gradient
    /// </summary>
    public enum ShapeDirection
    {
        [Description("▶ Left to Right")]
        LeftToRight,
        [Description("◀ Right to Left")]
        RightToLeft,
        [Description("▼ Top to Bottom")]
        TopToBottom,
        [Description("▲ Bottom to Top")]
        BottomToTop,
        // The chevron modifiers name the directions by where the shape points.
        Right = LeftToRight,
        Left = RightToLeft,
        Down = TopToBottom,
        Up = BottomToTop
    }
}
