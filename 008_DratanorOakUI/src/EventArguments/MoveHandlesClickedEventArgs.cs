using System.Windows;

namespace Dratanor.Oak.UI.EventArguments
{
    /// <summary>
    /// Routed event data of a click on the move handles.
    /// </summary>
    public class MoveHandlesClickedEventArgs : RoutedEventArgs
    {
        public MoveHandlesClickedEventArgs(RoutedEvent routedEvent, object source) : base(routedEvent, source)
        {
        }
    }
}
