/*
 * Supplies an attribute's text value and may change the name of the attribute it belongs to.
 */
namespace Dratanor.Office.Extensibility.Attributes
{
    public interface IPropertyValue
    {
        string Value { get; }

        string GetNameVariant(string name);
    }
}
