/*
 * Turns change, create and rename notifications for one file into an observable that emits Unit on
 * each. FileChanged uses Observable.Using, so each subscription gets its own watcher on the file's
 * directory, and that watcher is disposed when the subscription ends. If no directory can be
 * derived, or creating the watcher throws, an inert watcher is used instead, so the observable
 * stays silent rather than failing.
 */
using System;
using System.IO;
using System.Reactive;
using System.Reactive.Linq;
using Dratanor.Library.IO;

namespace Dratanor.Oak.Core.DataConnections;

public sealed class ExcelFileChangeWatcher : IFileChangeWatcher
{
    private readonly IFileSystem _fileSystem;
    private readonly IFileSystemWatcherFactory _fileSystemWatcherFactory;

    public ExcelFileChangeWatcher(IFileSystemWatcherFactory fileSystemWatcherFactory, IFileSystem path)
    {
        _fileSystemWatcherFactory = fileSystemWatcherFactory;
        _fileSystem = path;
    }

    private IFileSystemWatcher CreateFileSystemWatcher(string filepath)
    {
        try
        {
            var path = _fileSystem.GetDirectoryName(filepath);
            var filename = _fileSystem.GetFileName(filepath);
            // With a null directory there is nothing to watch, so the inert watcher is returned.
            return path is null
                ? new InertFileSystemWatcher()
                : _fileSystemWatcherFactory.Create(path, filename);
        }
        catch
        {
            return new InertFileSystemWatcher();
        }
    }

    private IObservable<Unit> OnFileChangedObservableFactory(
        IFileSystemWatcher fileSystemWatcher,
        string filepath
    )
    {
        var onRenamed = Observable
            .FromEventPattern<RenamedEventHandler, RenamedEventArgs>(
                e => fileSystemWatcher.Renamed += e,
                e => fileSystemWatcher.Renamed -= e
            )
            .Where(x => x.EventArgs.FullPath == filepath)
            .Select(_ => Unit.Default);

        var onChanged = Observable
            .FromEventPattern<FileSystemEventHandler, FileSystemEventArgs>(
                e => fileSystemWatcher.Changed += e,
                e => fileSystemWatcher.Changed -= e
            )
            .Where(x => x.EventArgs.FullPath == filepath)
            .Select(_ => Unit.Default);

        var onCreated = Observable
            .FromEventPattern<FileSystemEventHandler, FileSystemEventArgs>(
                e => fileSystemWatcher.Created += e,
                e => fileSystemWatcher.Created -= e
            )
            .Where(x => x.EventArgs.FullPath == filepath)
            .Select(_ => Unit.Default);

        // Events are switched on here, inside the Using factory; on the inert watcher this setter
        // only stores the value.
        fileSystemWatcher.EnableRaisingEvents = true;

        return Observable.Merge(onRenamed, onChanged, onCreated);
    }

    public IObservable<Unit> FileChanged(string filepath) =>
        Observable.Using(() => CreateFileSystemWatcher(filepath), x => OnFileChangedObservableFactory(x, filepath));

    /// <summary>
    /// Handler add and remove are ignored, so subscribers never receive anything, and Dispose does
    /// nothing.
    /// </summary>
    private sealed class InertFileSystemWatcher : IFileSystemWatcher
    {
        public event FileSystemEventHandler Changed
        {
            add { }
            remove { }
        }

        public event FileSystemEventHandler Created
        {
            add { }
            remove { }
        }

        public event RenamedEventHandler Renamed
        {
            add { }
            remove { }
        }

        public bool EnableRaisingEvents { get; set; }

        public void Dispose() { }
    }
}
