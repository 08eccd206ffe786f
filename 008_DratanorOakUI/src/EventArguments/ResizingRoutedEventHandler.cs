/*
 * Delegate type for handlers that take a sender and ResizingRoutedEventArgs.
 */
namespace Dratanor.Oak.UI.EventArguments
{
    public delegate void ResizingRoutedEventHandler(object sender, ResizingRoutedEventArgs e);
}
