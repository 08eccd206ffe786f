/*
 * Emits itemSupertip, which can only be supplied through a Callback value.
 */
namespace Dratanor.Office.Extensibility.Attributes
{
    public class ItemSupertipAttribute : PropertyValueRibbonAttribute
    {
        public ItemSupertipAttribute(Callback callback) : base(callback, "itemSupertip")
        {
        }
    }
}
