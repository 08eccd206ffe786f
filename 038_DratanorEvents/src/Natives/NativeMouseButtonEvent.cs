using System.Windows.Input;

namespace Dratanor.Events.Natives;

/// <summary>
/// A WPF mouse button event as an <see cref="IEvent{TSender,TArgs}"/>.
/// </summary>
public sealed class NativeMouseButtonEvent<TSender>(Action<MouseButtonEventHandler> subscribe, Action<MouseButtonEventHandler> unsubscribe)
    : NativeEventBase<TSender, MouseButtonEventArgs, MouseButtonEventHandler>(subscribe, unsubscribe);
