using System.Windows;

namespace Dratanor.Oak.UI.EventArguments
{
    /// <summary>
    /// Routed event data of a distribute operation of the page objects.
    /// </summary>
    public class DistributeRoutedEventArgs : RoutedEventArgs
    {
        public DistributeRoutedEventArgs(RoutedEvent routedEvent, object source) : base(routedEvent, source)
        {
        }
    }
}
