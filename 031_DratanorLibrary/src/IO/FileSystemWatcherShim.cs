/*
 * Wraps one FileSystemWatcher behind IFileSystemWatcher by forwarding event subscriptions,
 * EnableRaisingEvents and Dispose straight to it. Because handlers attach to the inner watcher,
 * the sender they receive is that watcher, not the shim.
 */
using System.IO;

namespace Dratanor.Library.IO;

public sealed class FileSystemWatcherShim : IFileSystemWatcher
{
    private readonly FileSystemWatcher _core;

    public FileSystemWatcherShim(string path)
    {
        _core = new FileSystemWatcher(path);
    }

    public FileSystemWatcherShim(string path, string filter)
    {
        _core = new FileSystemWatcher(path, filter);
    }

    public event FileSystemEventHandler Changed
    {
        add => _core.Changed += value;
        remove => _core.Changed -= value;
    }

    public event FileSystemEventHandler Created
    {
        add => _core.Created += value;
        remove => _core.Created -= value;
    }

    public event RenamedEventHandler Renamed
    {
        add => _core.Renamed += value;
        remove => _core.Renamed -= value;
    }

    /// <summary>
    /// Events reach handlers only while this is true, and FileSystemWatcher starts with it false.
    /// </summary>
    public bool EnableRaisingEvents
    {
        get => _core.EnableRaisingEvents;
        set => _core.EnableRaisingEvents = value;
    }

    public void Dispose()
    {
        _core.Dispose();
    }
}
