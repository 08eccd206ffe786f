/*
 * Four offset directions: Up 0, Down 1, Left 2, Right 3.
 */
namespace Dratanor.Oak.Core
{
    public enum OffsetDirection
    {
        Up = 0,
        Down = 1,
        Left = 2,
        Right = 3,
    }
}
