/*
 * Delegate type for handlers that take a sender and MoveRoutedEventArgs.
 */
namespace Dratanor.Oak.UI.EventArguments
{
    public delegate void MoveRoutedEventHandler(object sender, MoveRoutedEventArgs e);
}
