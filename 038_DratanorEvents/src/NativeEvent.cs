namespace Dratanor.Events;

/// <summary>
/// A .NET event of <see cref="EventHandler"/> as an <see cref="IEvent{TSender,TArgs}"/>.
/// </summary>
public sealed class NativeEvent<TSender>(Action<EventHandler> subscribe, Action<EventHandler> unsubscribe)
    : NativeEventBase<TSender, EventArgs, EventHandler>(subscribe, unsubscribe);
