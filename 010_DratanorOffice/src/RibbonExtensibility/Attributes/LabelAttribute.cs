/*
 * Emits the label property from a fixed Property value or from a Callback.
 */
namespace Dratanor.Office.Extensibility.Attributes
{
    public class LabelAttribute : PropertyValueRibbonAttribute
    {
        public LabelAttribute(Property label) : base(label, "label")
        {
        }

        public LabelAttribute(Callback callback) : base(callback, "label")
        {
        }
    }
}
