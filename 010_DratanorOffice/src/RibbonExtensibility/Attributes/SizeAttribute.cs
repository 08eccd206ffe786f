/*
 * Emits the size property from the Size enum or from a Callback.
 */
namespace Dratanor.Office.Extensibility.Attributes
{
    public class SizeAttribute : PropertyValueRibbonAttribute
    {
        /// <summary>
        /// Only Large maps to "large"; Normal and Small both emit "normal".
        /// </summary>
        public SizeAttribute(Size size) : base(new Property(size == Size.Large ? "large" : "normal"), "size")
        {
        }

        public SizeAttribute(Callback callback) : base(callback, "size")
        {
        }
    }
}
