/*
 * Two dimension kinds, Embedded and External; Embedded is the zero default.
 */
namespace Dratanor.Oak.UI.Controls.DataGridEditor
{
    public enum DataGridDimensionType
    {
        Embedded,
        External,
    }
}
