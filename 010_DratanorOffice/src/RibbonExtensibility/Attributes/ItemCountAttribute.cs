/*
 * Emits itemCount, which can only be supplied through a Callback value.
 */
namespace Dratanor.Office.Extensibility.Attributes
{
    public class ItemCountAttribute : PropertyValueRibbonAttribute
    {
        public ItemCountAttribute(Callback callback) : base(callback, "itemCount")
        {
        }
    }
}
