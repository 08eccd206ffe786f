/*
 * Emits itemScreentip, which can only be supplied through a Callback value.
 */
namespace Dratanor.Office.Extensibility.Attributes
{
    public class ItemScreentipAttribute : PropertyValueRibbonAttribute
    {
        public ItemScreentipAttribute(Callback callback) : base(callback, "itemScreentip")
        {
        }
    }
}
