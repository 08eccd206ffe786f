using Dratanor.Events;

namespace Dratanor.Input {
    /// <summary>
    /// Reports the hotkeys pressed in the host; a subscriber that acts on one calls SetHandled.
    /// </summary>
    public interface IHotkeyListener {
        IEvent<IHotkeyListener, HotkeyPressedEventArgs> HotkeyPressed { get; }
    }
}
