using System.Windows;

namespace Dratanor.Oak.UI.EventArguments
{
    /// <summary>
    /// Routed event data of a resize drag.
    /// </summary>
    public class ResizeDragRoutedEventArgs : RoutedEventArgs
    {
        public ResizeDragRoutedEventArgs(RoutedEvent routedEvent, object source) : base(routedEvent, source)
        {
        }
    }
}
