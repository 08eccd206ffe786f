using System.Windows.Input;

namespace Dratanor.Events.Natives;

/// <summary>
/// A WPF mouse event as an <see cref="IEvent{TSender,TArgs}"/>.
/// </summary>
public sealed class NativeMouseEvent<TSender>(Action<MouseEventHandler> subscribe, Action<MouseEventHandler> unsubscribe)
    : NativeEventBase<TSender, MouseEventArgs, MouseEventHandler>(subscribe, unsubscribe);
