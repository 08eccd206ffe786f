/*
 * Names the four corners in reading order: the top row is 0 and 1, the bottom row is 2 and 3.
 */
namespace Dratanor.Oak.Core
{
    internal enum AnchorPointLocation
    {
        TopLeft = 0,
        TopRight = 1,
        BottomLeft = 2,
        BottomRight = 3,
    }
}
