/*
 * Two drag operations, Move or Duplicate; Move is the zero default.
 */
namespace Dratanor.Oak.UI.Controls
{
    public enum MoveOperation
    {
        Move,
        Duplicate
    }
}
