/*
 * Emits insertAfter, and accepts only a BuiltinProperty value.
 */
namespace Dratanor.Office.Extensibility.Attributes
{
    public class InsertAfterAttribute : PropertyValueRibbonAttribute
    {
        public InsertAfterAttribute(BuiltinProperty property) : base(property, "insertAfter")
        {
        }
    }
}
