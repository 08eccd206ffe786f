/*
 * Emits itemHeight from either a fixed Property value or a Callback; the value object decides the
 * final attribute name.
 */
namespace Dratanor.Office.Extensibility.Attributes
{
    public class ItemHeightAttribute : PropertyValueRibbonAttribute
    {
        public ItemHeightAttribute(Property itemHeight) : base(itemHeight, "itemHeight")
        {
        }

        public ItemHeightAttribute(Callback callback) : base(callback, "itemHeight")
        {
        }
    }
}
