using System.IO;

namespace Dratanor.Events;

/// <summary>
/// A <see cref="FileSystemWatcher"/> change event as an <see cref="IEvent{TSender,TArgs}"/>.
/// </summary>
public sealed class NativeFileSystemEvent(Action<FileSystemEventHandler> subscribe, Action<FileSystemEventHandler> unsubscribe)
    : NativeEventBase<object, FileSystemEventArgs, FileSystemEventHandler>(subscribe, unsubscribe);
