/*
 * Emits showImage either from a bool wrapped in a BoolPropertyValue or from a Callback.
 */
namespace Dratanor.Office.Extensibility.Attributes
{
    public class ShowImageAttribute : PropertyValueRibbonAttribute
    {
        public ShowImageAttribute(bool visible) : base(new BoolPropertyValue(visible),
            "showImage")
        {
        }

        public ShowImageAttribute(Callback callback) : base(callback, "showImage")
        {
        }
    }
}
