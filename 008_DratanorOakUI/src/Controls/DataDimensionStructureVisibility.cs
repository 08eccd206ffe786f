/*
 * Two visibility states; Visible, listed first, is 0 and the default.
 */
namespace Dratanor.Oak.UI.Controls
{
    public enum DataDimensionStructureVisibility
    {
        Visible,
        Hidden
    }
}
