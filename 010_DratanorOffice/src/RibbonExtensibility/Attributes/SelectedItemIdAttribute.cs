/*
 * Emits selectedItemID, which can only be supplied through a Callback value.
 */
namespace Dratanor.Office.Extensibility.Attributes
{
    public class SelectedItemIdAttribute : PropertyValueRibbonAttribute
    {
        public SelectedItemIdAttribute(Callback callback) : base(callback, "selectedItemID")
        {
        }
    }
}
