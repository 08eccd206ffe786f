/*
 * Emits the key of each Excel data service whose local workbook file changes. Every project
 * pipeline update is reduced to a map from local file path to the set of service keys reading that
 * file. A map equal in content to the previous one is ignored. Otherwise the watchers for the old
 * map are dropped and one watcher per path in the new map takes over. A change on a path emits
 * every key in that path's set, one at a time.
 */
using Dratanor.Data.DataServices;
using Dratanor.Data.Primitives.Excel;
using Dratanor.Library.Serializable.Storage;
using Dratanor.Oak.Core.Processes;
using System.Collections.Immutable;
using System.Reactive.Linq;

namespace Dratanor.Oak.Core.DataConnections;

public sealed class ExcelDataServicesBulkFileSignalling : IDataServicesFetchSignal
{
    private static readonly Comparer s_comparer = new();

    private readonly IFileChangeWatcher _excelFileWatcher;
    private readonly IFileService _fileService;
    private readonly IProjectPipeline _projectPipeline;

    public ExcelDataServicesBulkFileSignalling(
        IProjectPipeline projectPipeline,
        IFileService fileService,
        IFileChangeWatcher excelFileWatcher)
    {
        _projectPipeline = projectPipeline;
        _fileService = fileService;
        _excelFileWatcher = excelFileWatcher;
    }

    /// <summary>
    /// Returns whatever the file service maps the workbook path to. Services that get null here are
    /// left out of the map and are never watched.
    /// </summary>
    private string? GetLocalFilePath(ExcelDataService excelDataService)
    {
        var excelAddress = excelDataService.Definition.Address;
        return _fileService.GetLocalFilePath(excelAddress.Workbook.FilePath);
    }

    /// <summary>
    /// For example, services A and B on one workbook and C on another give {path1: {A, B}, path2:
    /// {C}}.
    /// </summary>
    private ImmutableDictionary<string, ImmutableHashSet<DataServiceKey>> GetLocalFilePaths(
        IEnumerable<IDataService> dataServices)
    {
        return dataServices
            .OfType<ExcelDataService>()
            .Select(x => (FilePath: GetLocalFilePath(x), x.Key))
            .Where(x => x.FilePath != null)
            .Select(x => (FilePath: x.FilePath!, x.Key))
            // group by the file path and create a hash set of the keys, will be used as
            // inputs for the file changed signal
            .GroupBy(x => x.FilePath)
            .ToImmutableDictionary(x => x.Key, x => x.Select(a => a.Key).ToImmutableHashSet());
    }

    /// <summary>
    /// Switch unsubscribes from the previous merged watchers whenever a new map passes the
    /// comparer, so only current paths are watched. SelectMany then flattens each key set into
    /// single keys.
    /// </summary>
    public IObservable<DataServiceKey> Signal()
    {
        return _projectPipeline
            .Select(x => (IEnumerable<IDataService>)x.DataServices.AsEnumerable())
            .DistinctUntilChanged()
            .Select(GetLocalFilePaths)
            .DistinctUntilChanged(s_comparer)
            .Select(x => x
                .Select(kvp => _excelFileWatcher
                    .FileChanged(kvp.Key)
                    .Select(_ => kvp.Value))
                .Merge())
            .Switch()
            .SelectMany(x => x);
    }

    /// <summary>
    /// Two maps are equal when they have the same paths and each path has the same key set,
    /// regardless of order. A null on either side counts as unequal.
    /// </summary>
    private sealed class Comparer : IEqualityComparer<ImmutableDictionary<string, ImmutableHashSet<DataServiceKey>>>
    {
        /// <summary>
        /// Equal counts, plus every key of the first set being found in the second, means the two
        /// sets hold the same keys.
        /// </summary>
        private static bool Equals(ImmutableHashSet<DataServiceKey> keys1, ImmutableHashSet<DataServiceKey> keys2)
        {
            if (keys1.Count != keys2.Count)
            {
                return false;
            }

            foreach (var key in keys1)
            {
                if (!keys2.Contains(key))
                {
                    return false;
                }
            }

            return true;
        }

        public bool Equals(
            ImmutableDictionary<string, ImmutableHashSet<DataServiceKey>>? x,
            ImmutableDictionary<string, ImmutableHashSet<DataServiceKey>>? y)
        {
            if (x is null || y is null)
            {
                return false;
            }

            if (x.Count != y.Count)
            {
                return false;
            }

            foreach (var kvp in x)
            {
                if (!y.TryGetValue(kvp.Key, out var hashSet))
                {
                    return false;
                }

                if (!Equals(kvp.Value, hashSet))
                {
                    return false;
                }
            }

            return true;
        }

        public int GetHashCode(ImmutableDictionary<string, ImmutableHashSet<DataServiceKey>> obj)
        {
            return obj.Keys.GetHashCode();
        }
    }
}
