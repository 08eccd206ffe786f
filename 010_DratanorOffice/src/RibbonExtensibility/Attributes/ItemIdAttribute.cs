/*
 * Emits itemID, with capital ID, from a Callback value only.
 */
namespace Dratanor.Office.Extensibility.Attributes
{
    public class ItemIdAttribute : PropertyValueRibbonAttribute
    {
        public ItemIdAttribute(Callback callback) : base(callback, "itemID")
        {
        }
    }
}
