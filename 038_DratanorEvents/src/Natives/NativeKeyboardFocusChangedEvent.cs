using System.Windows.Input;

namespace Dratanor.Events.Natives;

/// <summary>
/// A WPF keyboard focus event as an <see cref="IEvent{TSender,TArgs}"/>.
/// </summary>
public sealed class NativeKeyboardFocusChangedEvent<TSender>(
    Action<KeyboardFocusChangedEventHandler> subscribe, Action<KeyboardFocusChangedEventHandler> unsubscribe)
    : NativeEventBase<TSender, KeyboardFocusChangedEventArgs, KeyboardFocusChangedEventHandler>(subscribe, unsubscribe);
