/*
 * Emits the title property from a fixed Property value or from a Callback.
 */
namespace Dratanor.Office.Extensibility.Attributes
{
    public class TitleAttribute : PropertyValueRibbonAttribute
    {
        public TitleAttribute(Property title) : base(title, "title")
        {
        }

        public TitleAttribute(Callback callback) : base(callback, "title")
        {
        }
    }
}
