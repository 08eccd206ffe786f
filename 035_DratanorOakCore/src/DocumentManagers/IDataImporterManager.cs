/*
 * Contract for fetching data into connected trackers as awaitable tasks with a cancellation token,
 * optionally reporting progress through a callback; it also exposes the Excel importer directly.
 * The handlers here call the progress overload and wait on it synchronously.
 */
using System;
using System.Collections.Immutable;
using System.Threading;
using System.Threading.Tasks;
using Dratanor.Oak.Core.Tracking;

namespace Dratanor.Oak.Core.DocumentManagers
{
    public interface IDataImporterManager
    {
        [Obsolete("The excel importer should be exposed differently. This is now used to get direct access to fetching without trackers, but this should not be the responsibility of the data importer manager to delegate")]
        IExcelDataImporter ExcelDataImporter { get; }

        Task Fetch(ImmutableArray<IConnectedDataServiceTracker> trackers, Action<double> progress, CancellationToken cancellationToken);

        Task Fetch(ImmutableArray<IConnectedDataServiceTracker> trackers, CancellationToken cancellationToken);

        Task FetchAsync(IConnectedDataServiceTracker tracker, CancellationToken cancellationToken);
    }
}
