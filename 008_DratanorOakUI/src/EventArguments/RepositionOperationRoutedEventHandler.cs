/*
 * Delegate type for handlers that take a sender and RepositionOperationRoutedEventArgs.
 */
namespace Dratanor.Oak.UI.EventArguments
{
    public delegate void RepositionOperationRoutedEventHandler(object sender, RepositionOperationRoutedEventArgs e);
}
