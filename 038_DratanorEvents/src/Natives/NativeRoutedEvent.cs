using System.Windows;

namespace Dratanor.Events.Natives;

/// <summary>
/// A WPF routed event as an <see cref="IEvent{TSender,TArgs}"/>.
/// </summary>
public sealed class NativeRoutedEvent(Action<RoutedEventHandler> subscribe, Action<RoutedEventHandler> unsubscribe)
    : NativeEventBase<object, RoutedEventArgs, RoutedEventHandler>(subscribe, unsubscribe);
