using System.Windows;

namespace Dratanor.Oak.UI.EventArguments
{
    /// <summary>
    /// Routed event data of an ongoing resize.
    /// </summary>
    public class ResizingRoutedEventArgs : RoutedEventArgs
    {
        public ResizingRoutedEventArgs(RoutedEvent routedEvent, object source) : base(routedEvent, source)
        {
        }
    }
}
