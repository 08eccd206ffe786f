using System.Windows;

namespace Dratanor.Oak.UI.EventArguments
{
    /// <summary>
    /// Routed event data of a move of the page objects.
    /// </summary>
    public class MoveRoutedEventArgs : RoutedEventArgs
    {
        public MoveRoutedEventArgs(RoutedEvent routedEvent, object source) : base(routedEvent, source)
        {
        }
    }
}
