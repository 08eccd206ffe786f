/*
 * Names the corners of a cell selection clockwise from the top-left: 0, 1, 2, 3.
 */
namespace Dratanor.Oak.Core
{
    internal enum CellSelectionAnchorPostition
    {
        TopLeft = 0,
        TopRight = 1,
        BottomRight = 2,
        BottomLeft = 3,
    }
}
