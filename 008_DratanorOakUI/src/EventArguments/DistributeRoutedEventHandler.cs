/*
 * Delegate type for handlers that take a sender and DistributeRoutedEventArgs.
 */
namespace Dratanor.Oak.UI.EventArguments
{
    public delegate void DistributeRoutedEventHandler(object sender, DistributeRoutedEventArgs e);
}
