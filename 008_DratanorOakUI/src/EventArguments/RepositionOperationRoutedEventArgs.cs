using System.Windows;

namespace Dratanor.Oak.UI.EventArguments
{
    /// <summary>
    /// Routed event data of a repositioning operation.
    /// </summary>
    public class RepositionOperationRoutedEventArgs : RoutedEventArgs
    {
        public RepositionOperationRoutedEventArgs(RoutedEvent routedEvent, object source) : base(routedEvent, source)
        {
        }
    }
}
