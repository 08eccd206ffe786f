using System.Windows.Input;

namespace Dratanor.Events.Natives;

/// <summary>
/// A WPF key event as an <see cref="IEvent{TSender,TArgs}"/>.
/// </summary>
public sealed class NativeWpfKeyEvent<TSender>(Action<KeyEventHandler> subscribe, Action<KeyEventHandler> unsubscribe)
    : NativeEventBase<TSender, KeyEventArgs, KeyEventHandler>(subscribe, unsubscribe);
