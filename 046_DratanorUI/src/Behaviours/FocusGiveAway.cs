using System.Windows;

namespace Dratanor.UI.Behaviours
{
    /// <summary>
    /// The bubbling request by which an element that lost its mouse capture asks its ancestors to
    /// give keyboard focus away.
    /// </summary>
    public static class FocusGiveAway
    {
        public static readonly RoutedEvent DeactivateEvent = EventManager.RegisterRoutedEvent(
            "Deactivate", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(FocusGiveAway));
    }
}
