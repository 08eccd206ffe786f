/*
 * Emits the rows property from a fixed Property value only.
 */
namespace Dratanor.Office.Extensibility.Attributes
{
    public class RowsAttribute : PropertyValueRibbonAttribute
    {
        public RowsAttribute(Property rows) : base(rows, "rows")
        {
        }
    }
}
