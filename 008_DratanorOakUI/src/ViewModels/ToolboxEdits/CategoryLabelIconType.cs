/*
 * Icon kinds for category labels, named for column, bar, line and area chart types.
 */
namespace Dratanor.Oak.UI.ViewModels.ToolboxEdits
{
    public enum CategoryLabelIconType
    {
        Column,
        Bar,
        Line,
        Area,
    }
}
