/*
 * Keeps one FileWatcher per watched path and forwards each watcher's Changed event as its own
 * FileChanged event. SetFilepaths replaces the whole watched set under a lock. Paths no longer
 * listed get their watchers disposed, unsubscribed and dropped, and newly listed paths get
 * watchers created and subscribed. Paths that are already watched keep their existing watcher.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using Dratanor.Events;
using Dratanor.Library.Events.EventArguments;
using Dratanor.Library.Serializable.Storage;

namespace Dratanor.Oak.Core.DocumentManagers
{
    [Obsolete("Delete when removing data tracker system")]
    public sealed class BulkFileWatcher
    {
        readonly IFileService _fileService;
        readonly object       _locker = new object();
        /// <summary>
        /// Keyed by file path and holds only watchers that were created successfully, so a path
        /// whose watcher failed to build is tried again on the next SetFilepaths call.
        /// </summary>
        readonly Dictionary<string, FileWatcher> _map = new Dictionary<string, FileWatcher>();

        EventSource<BulkFileWatcher,DataEventArgs<string>> _fileChanged;
        EventListener                                      _listener;

        public BulkFileWatcher(IFileService fileService)
        {
            _fileService = fileService ?? throw new ArgumentNullException(nameof(fileService));
        }

        public IEvent<BulkFileWatcher, DataEventArgs<string>> FileChanged => _fileChanged.Get();

        void SetFilepathsUnsync(ImmutableArray<string> filepaths)
        {
            // Holds the watched paths that are absent from the new list, which get torn down; for
            // example, map {a, b} with list [b, c] gives {a}.
            var newWatcherKeys = new HashSet<string>(_map.Keys);
              newWatcherKeys.ExceptWith(filepaths);

              // Holds the listed paths that are not yet watched, which get created; the same
              // example gives {c}. The HashSet also drops duplicate paths, so _map.Add below
              // cannot meet the same key twice.
              var oldWatcherKeys = new HashSet<string>(filepaths);
              oldWatcherKeys.ExceptWith(_map.Keys);

              foreach (var watcherKey in newWatcherKeys)
              {
                  var watcher = _map[watcherKey];
                  watcher.Dispose();
                  _listener.Unsubscribe<FileWatcher,DataEventArgs<string>>(watcher.Changed, WatcherOnChanged);
                  _map.Remove(watcherKey);
              }

              foreach (var filepath in oldWatcherKeys)
              {
                  FileWatcher fileWatcher;
                  if (TryCreateFileWatcher(filepath, out fileWatcher))
                  {
                      _listener.SubscribeStrong<FileWatcher, DataEventArgs<string>>(fileWatcher.Changed, WatcherOnChanged);
                      _map.Add(filepath, fileWatcher);
                  }
              }
        }

        /// <summary>
        /// Any exception from the FileWatcher constructor is swallowed, and the path is simply left
        /// unwatched.
        /// </summary>
        bool TryCreateFileWatcher(string path, out FileWatcher fileWatcher)
        {
            try
            {
                fileWatcher = new FileWatcher(path, _fileService);
                return true;
            }
            catch
            {
                fileWatcher = null;
                return false;
            }
        }

        void WatcherOnChanged(FileWatcher sender, DataEventArgs<string> args)
        {
            _fileChanged.Raise(this, args);
        }

        /// <summary>
        /// The lock serialises callers, so two updates cannot compute their add and remove sets
        /// against the same map state.
        /// </summary>
        public void SetFilepaths(ImmutableArray<string> filepaths)
        {
            lock (_locker)
            {
                SetFilepathsUnsync(filepaths);
            }
        }
    }
}
