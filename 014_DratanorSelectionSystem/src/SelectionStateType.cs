/*
 * Tells a SelectionStateEventArgs whether its item was added or removed.
 */
namespace Dratanor.SelectionSystem
{
    public enum SelectionStateType
    {
        Added,
        Removed,
    }
}
