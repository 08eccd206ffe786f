/*
 * Carries the slot a drop point was clicked for, so handlers of the bubbling select-position event
 * can read which slot was chosen.
 */
namespace Dratanor.Grunt.OutputAdapters.PowerPoint.UI
{
    using System.Windows;
    using Positioning;

    public class SelectPositionEventArgs : RoutedEventArgs
    {
        public SelectPositionEventArgs(RoutedEvent routedEvent, object source, Slot slotPosition)
            : base(routedEvent, source)
        {
            this.Slot = slotPosition;
        }

        public Slot Slot { get; }
    }
}
