/*
 * Builds the description attribute from either a callback name or a fixed property value, always
 * under the name "description".
 */
namespace Dratanor.Office.Extensibility.Attributes
{
    public class DescriptionAttribute : PropertyValueRibbonAttribute
    {
        public DescriptionAttribute(Callback callback)
            : base(callback, "description")
        {
        }

        public DescriptionAttribute(Property value)
            : base(value, "description")
        {
        }
    }
}
