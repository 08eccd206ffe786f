/*
 * Sets the columns attribute from a fixed property, and nameof(columns) supplies the name
 * "columns".
 */
namespace Dratanor.Office.Extensibility.Attributes
{
    public class ColumnsAttribute : PropertyValueRibbonAttribute
    {
        public ColumnsAttribute(Property columns)
            : base(columns, nameof(columns))
        {
        }
    }
}
