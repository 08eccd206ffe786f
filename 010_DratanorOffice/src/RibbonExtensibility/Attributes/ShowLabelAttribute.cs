/*
 * Emits showLabel either from a bool wrapped in a BoolPropertyValue or from a Callback.
 */
namespace Dratanor.Office.Extensibility.Attributes
{
    public class ShowLabelAttribute : PropertyValueRibbonAttribute
    {
        public ShowLabelAttribute(bool visible) : base(new BoolPropertyValue(visible),
            "showLabel")
        {
        }

        public ShowLabelAttribute(Callback callback) : base(callback, "showLabel")
        {
        }
    }
}
