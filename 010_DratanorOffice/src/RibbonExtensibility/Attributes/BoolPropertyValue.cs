/*
 * Wraps a bool as the lowercase form of its ToString text, so true becomes "true", and leaves
 * attribute names unchanged.
 */
namespace Dratanor.Office.Extensibility.Attributes
{
    public class BoolPropertyValue : IPropertyValue
    {
        public BoolPropertyValue(bool value)
        {
            this.Value = value.ToString().ToLower();
        }

        public string Value { get; }

        public string GetNameVariant(string name) => name;
    }
}
