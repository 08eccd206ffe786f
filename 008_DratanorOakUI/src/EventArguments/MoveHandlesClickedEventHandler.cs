/*
 * Delegate type for handlers that take a sender and MoveHandlesClickedEventArgs.
 */
namespace Dratanor.Oak.UI.EventArguments
{
    public delegate void MoveHandlesClickedEventHandler(object sender, MoveHandlesClickedEventArgs e);
}
