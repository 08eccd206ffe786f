/*
 * Emits selectedItemIndex, which can only be supplied through a Callback value.
 */
namespace Dratanor.Office.Extensibility.Attributes
{
    public class SelectedItemIndexAttribute : PropertyValueRibbonAttribute
    {
        public SelectedItemIndexAttribute(Callback callback) : base(callback, "selectedItemIndex")
        {
        }
    }
}
