/*
 * Emits itemWidth from either a fixed Property value or a Callback; the value object decides the
 * final attribute name.
 */
namespace Dratanor.Office.Extensibility.Attributes
{
    public class ItemWidthAttribute : PropertyValueRibbonAttribute
    {
        public ItemWidthAttribute(Property itemWidth) : base(itemWidth, "itemWidth")
        {
        }

        public ItemWidthAttribute(Callback callback) : base(callback, "itemWidth")
        {
        }
    }
}
