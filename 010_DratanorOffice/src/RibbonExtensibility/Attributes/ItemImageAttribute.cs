/*
 * Emits itemImage, which can only be supplied through a Callback value.
 */
namespace Dratanor.Office.Extensibility.Attributes
{
    public class ItemImageAttribute : PropertyValueRibbonAttribute
    {
        public ItemImageAttribute(Callback callback) : base(callback, "itemImage")
        {
        }
    }
}
