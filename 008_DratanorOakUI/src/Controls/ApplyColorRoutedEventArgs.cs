using System.Windows;

namespace Dratanor.Oak.UI.Controls
{
    /// <summary>
    /// Routed event data of a colour being applied from a colour picker.
    /// </summary>
    public class ApplyColorRoutedEventArgs : RoutedEventArgs
    {
        public ApplyColorRoutedEventArgs(RoutedEvent routedEvent, object source) : base(routedEvent, source)
        {
        }
    }
}
