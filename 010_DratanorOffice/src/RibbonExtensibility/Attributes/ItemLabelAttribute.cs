/*
 * Emits itemLabel, which can only be supplied through a Callback value.
 */
namespace Dratanor.Office.Extensibility.Attributes
{
    public class ItemLabelAttribute : PropertyValueRibbonAttribute
    {
        public ItemLabelAttribute(Callback callback) : base(callback, "itemLabel")
        {
        }
    }
}
