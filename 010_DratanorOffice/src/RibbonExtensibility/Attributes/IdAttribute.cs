namespace Dratanor.Office.RibbonExtensibility.Attributes
{
    /// <summary>
    /// Emits the id attribute, from either a custom value or a built-in one.
    /// </summary>
    public class IdAttribute : PropertyValueRibbonAttribute
    {
        public IdAttribute(Property id) : base(id, "id")
        {
        }

        public IdAttribute(BuiltinProperty property) : base(property, "id")
        {
        }
    }
}
