/*
 * Emits the supertip property from a fixed Property value or from a Callback.
 */
namespace Dratanor.Office.Extensibility.Attributes
{
    public class SupertipAttribute : PropertyValueRibbonAttribute
    {
        public SupertipAttribute(Property property) : base(property, "supertip")
        {
        }

        public SupertipAttribute(Callback callback) : base(callback, "supertip")
        {
        }
    }
}
