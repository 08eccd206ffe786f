using System.IO;

namespace Dratanor.Events;

/// <summary>
/// A <see cref="FileSystemWatcher"/> rename event as an <see cref="IEvent{TSender,TArgs}"/>.
/// </summary>
public sealed class NativeRenamedEvent(Action<RenamedEventHandler> subscribe, Action<RenamedEventHandler> unsubscribe)
    : NativeEventBase<object, RenamedEventArgs, RenamedEventHandler>(subscribe, unsubscribe);
