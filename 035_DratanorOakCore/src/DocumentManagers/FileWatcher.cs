/*
 * Watches one file and raises Changed with its path when the file is changed or something is
 * renamed to it. A FileSystemWatcher is placed on the file's directory with the file name as its
 * filter. Its Changed and Renamed events feed handlers that compare the event's full path with the
 * stored path. Raising is enabled only after both handlers are attached.
 */
using System;
using System.IO;
using Dratanor.Events;
using Dratanor.Library.Events.EventArguments;
using Dratanor.Library.Serializable.Storage;

namespace Dratanor.Oak.Core.DocumentManagers
{
    [Obsolete("Delete when removing data tracker system")]
    internal sealed class FileWatcher : IDisposable
    {
        private readonly IFileService _comparer;
        private readonly FileSystemWatcher _coreWatcher;
        private readonly string _filepath;
        private EventSource<FileWatcher, DataEventArgs<string>> _changed;
        private EventListener _listener;

        public FileWatcher(string filepath, IFileService fileService)
        {
            _filepath = filepath ?? throw new ArgumentNullException(nameof(filepath));
            _comparer = fileService ?? throw new ArgumentNullException(nameof(fileService));

            var dir = Path.GetDirectoryName(filepath);
            var filename = Path.GetFileName(filepath);

            _coreWatcher = new FileSystemWatcher(dir, filename);

            _listener.SubscribeStrong(new NativeRenamedEvent(
                    subscribe: e => _coreWatcher.Renamed += e,
                    unsubscribe: e => _coreWatcher.Renamed -= e),
                OnCoreRenamed);
            _listener.SubscribeStrong(new NativeFileSystemEvent(
                    subscribe: e => _coreWatcher.Changed += e,
                    unsubscribe: e => _coreWatcher.Changed -= e),
                OnCoreChanged);
            _coreWatcher.EnableRaisingEvents = true;
        }

        internal IEvent<FileWatcher, DataEventArgs<string>> Changed => _changed.Get();

        /// <summary>
        /// FileSystemWatcher raises its events on thread-pool threads, so Changed subscribers run
        /// off the thread that created the watcher.
        /// </summary>
        private void OnCoreChanged(object source, FileSystemEventArgs e)
        {
            // String equality is ordinal and case-sensitive, so a path given in another case or
            // form than the one the watcher reports never matches.
            if (_filepath == e.FullPath)
            {
                OnFileChanged();
            }
        }

        private void OnCoreRenamed(object source, RenamedEventArgs e)
        {
            if (_filepath == e.FullPath)
            {
                OnFileChanged();
            }
        }

        private void OnFileChanged()
        {
            // Subscribers receive the stored path, which at this point equals the event's full
            // path.
            _changed.Raise(this, new DataEventArgs<string>(_filepath));
        }

        public void Dispose()
        {
            _coreWatcher.Dispose();
        }
    }
}
