using System.Windows;

namespace Dratanor.Oak.UI.Controls.ColorPicker
{
    /// <summary>
    /// Routed event data of a colour picker switching to another of its views.
    /// </summary>
    public class ChangeViewRoutedEventArgs : RoutedEventArgs
    {
        public ChangeViewRoutedEventArgs(RoutedEvent routedEvent, object source) : base(routedEvent, source)
        {
        }
    }
}
