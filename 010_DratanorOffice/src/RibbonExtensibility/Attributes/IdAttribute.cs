/*
 * Emits the id property, for custom ids through Property and for built-in ones through
 * BuiltinProperty.
 */
namespace Dratanor.Office.Extensibility.Attributes
{
    public class IdAttribute : PropertyValueRibbonAttribute
    {
        public IdAttribute(Property id) : base(id, "id")
        {
        }

        public IdAttribute(BuiltinProperty property) : base(property, "id")
        {
        }

        /// <summary>
        /// Shorthand factories; Custom throws ArgumentNullException on a null id through the
        /// Property constructor.
        /// </summary>
        public static IdAttribute Custom(string id) => new IdAttribute(new Property(id));

        public static IdAttribute BuiltIn(string idMso) => new IdAttribute(new BuiltinProperty(idMso));
    }
}
