/*
 * Emits visible either from a bool wrapped in a BoolPropertyValue or from a Callback.
 */
namespace Dratanor.Office.Extensibility.Attributes
{
    public class VisibleAttribute : PropertyValueRibbonAttribute
    {
        public VisibleAttribute(bool visible) : base(new BoolPropertyValue(visible),
            "visible")
        {
        }

        public VisibleAttribute(Callback callback) : base(callback, "visible")
        {
        }
    }
}
