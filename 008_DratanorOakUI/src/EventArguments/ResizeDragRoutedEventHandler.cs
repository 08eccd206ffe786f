/*
 * Delegate type for handlers that take a sender and ResizeDragRoutedEventArgs.
 */
namespace Dratanor.Oak.UI.EventArguments
{
    public delegate void ResizeDragRoutedEventHandler(object sender, ResizeDragRoutedEventArgs e);
}
