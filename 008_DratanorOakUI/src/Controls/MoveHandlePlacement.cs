/*
 * Four sides where a move handle can be placed; Left is the zero default.
 */
namespace Dratanor.Oak.UI.Controls
{
    public enum MoveHandlePlacement
    {
        Left,
        Top,
        Right,
        Bottom
    }
}
