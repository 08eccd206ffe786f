/*
 * Builds the enabled attribute from a lowercase bool value or a callback name, both under the name
 * "enabled".
 */
namespace Dratanor.Office.Extensibility.Attributes
{
    public class EnabledAttribute : PropertyValueRibbonAttribute
    {
        public EnabledAttribute(BoolPropertyValue value)
            : base(value, "enabled")
        {
        }

        public EnabledAttribute(Callback callback)
            : base(callback, "enabled")
        {
        }
    }
}
