/*
 * Builds the boxStyle attribute from either a fixed BoxStyle value or a callback name.
 */
namespace Dratanor.Office.Extensibility.Attributes
{
    public class BoxStyleAttribute : PropertyValueRibbonAttribute
    {
        /// <summary>
        /// Any value other than Vertical becomes "horizontal", including an undefined cast value;
        /// nameof(boxStyle) gives "boxStyle", the same name the callback overload uses.
        /// </summary>
        public BoxStyleAttribute(BoxStyle boxStyle)
            : base(new Property((boxStyle == BoxStyle.Vertical) ? "vertical" : "horizontal"), nameof(boxStyle))
        {
        }

        public BoxStyleAttribute(Callback callback)
            : base(callback, "boxStyle")
        {
        }
    }
}
