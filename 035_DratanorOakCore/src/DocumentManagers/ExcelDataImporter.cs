/*
 * Reads data from Excel workbooks, either for one import definition or for a set of connected data
 * service trackers. For trackers, FetchAsync groups them into partitions by workbook and
 * read/write mode. Each partition becomes one ExcelReadRequest with one TrackerReadRequest
 * component per tracker, and the workbook is read once per partition on a worker thread. Around
 * each read, every component takes a fetching token from its tracker and disposes of it
 * afterwards. Each result component is routed back through its Source to its tracker, as new data
 * or as an error message. The definition-based FetchAsync builds a single-component request,
 * throws on any read error, and turns known failures into a UserViewableException.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Dratanor.Data;
using Dratanor.Data.DataServices;
using Dratanor.Data.Excel.Exceptions;
using Dratanor.Data.Excel.Readers;
using Dratanor.Data.Excel.Reading;
using Dratanor.Data.Extensions;
using Dratanor.Data.Infrastructure;
using Dratanor.Data.Primitives;
using Dratanor.Data.Primitives.Excel;
using Dratanor.Data.Readers.Excel;
using Dratanor.Data.Readers.Excel.Exceptions;
using Dratanor.Data.Reading.Excel;
using Dratanor.Foundation;
using Dratanor.Library.Storage.Exceptions;
using Dratanor.Logging;
using Dratanor.Oak.Core.Data.Errors;
using Dratanor.Oak.Core.DataImport;
using Dratanor.Oak.Core.Exceptions;
using Dratanor.Oak.Core.Tracking;
using Dratanor.Library.Serializable.Storage;
using WorksheetNotFoundException = Dratanor.Data.Readers.Excel.Exceptions.WorksheetNotFoundException;

namespace Dratanor.Oak.Core.DocumentManagers
{
    /// <summary>
    /// Provides methods for importing data using given Excel import definitions.
    /// </summary>
    public sealed class ExcelDataImporter : IExcelDataImporter
    {
        /// <summary>
        /// A shared, already completed task returned when there are no trackers, so the empty case
        /// creates no new task.
        /// </summary>
        private static readonly Task s_finishedTask = Task.FromResult(true);
        private readonly Dratanor.Data.Readers.Excel.IExcelDataReader _excelFileReader;
        /// <summary>
        /// Supplies the column, row and cell limits that go into every set of read parameters built
        /// here.
        /// </summary>
        private readonly IRangeValidator _rangeValidator;

        /// <summary>
        /// Initializes the <see cref="ExcelDataImporter"/>
        /// </summary>
        /// <param name="excelFileReader">
        /// An <see cref="Dratanor.Data.Readers.Excel.IExcelDataReader"/> that encapsulates reading data from workbooks.
        /// </param>
        /// <param name="rangeValidator">
        /// An <see cref="IRangeValidator"/> that validates whether the size of an excel range is within the
        /// performance restrictions imposed by current data access technology.
        /// </param>
        public ExcelDataImporter(Dratanor.Data.Readers.Excel.IExcelDataReader excelFileReader, IRangeValidator rangeValidator)
        {
            _excelFileReader = excelFileReader ?? throw new ArgumentNullException(nameof(excelFileReader));
            _rangeValidator = rangeValidator;
        }

        /// <summary>
        /// Turns a reader exception into an error message for the tracker or user. File, worksheet
        /// and named-range misses map to fixed messages, and the range-size case carries its type,
        /// maximum and actual values. Any other exception is logged and reported as an unknown
        /// error.
        /// </summary>
        private static IDataErrorMessage ConvertToErrorMessage(Exception ex)
        {
            switch (ex)
            {
                case FileNotFoundException _:
                    return FileNotFoundErrorMessage.Default;
                case WorksheetNotFoundException _:
                    return WorksheetNotFoundErrorMessage.Default;
                case NamedRangeNotFoundException _:
                    return NamedRangeNotFoundErrorMessage.Default;
                case RangeExceedsLegalReadSizeException rangeExceededLimitException:
                    return new RangeExceedsLegalReadSizeErrorMessage(
                        rangeExceededLimitException.Type,
                        rangeExceededLimitException.Max,
                        rangeExceededLimitException.Actual);
                default:
                    Logger.Log(ex);
                    return UnknownErrorMessage.Default;
            }
        }

        /// <summary>
        /// Groups trackers by PartitionKey, which is the workbook and read/write mode, keeping
        /// trackers in first-seen order within a group. Example: trackers A and C on workbook W in
        /// one mode and B on W in another mode give two partitions, {A, C} and {B}. The first
        /// tracker of a group fixes that builder's file path and mode.
        /// </summary>
        private Partition[] CreateTrackerPartitions(ImmutableArray<ConnectedDataServiceTracker<ExcelDataService>> trackers)
        {
            Dictionary<PartitionKey, PartitionBuilder> builders = new Dictionary<PartitionKey, PartitionBuilder>();

            for (int i = 0; i < trackers.Length; ++i)
            {
                ConnectedDataServiceTracker<ExcelDataService> tracker = trackers[i];
                PartitionKey key = new PartitionKey(tracker.DataService.Definition);

                if (!builders.TryGetValue(key, out PartitionBuilder builder))
                {
                    IFilePath filePath = tracker.DataService.FilePath;
                    var readWriteMode = tracker.DataService.Definition.GetReadWriteMode();
                    builder = new PartitionBuilder(filePath, _rangeValidator, readWriteMode);
                    builders.Add(key, builder);
                }

                builder.Add(tracker);
            }

            // Each builder becomes one partition, so each distinct key costs exactly one workbook
            // read.
            return builders.Values.Select(v => v.ToPartition()).ToArray();
        }

        private async Task Fetch(Partition partition, CancellationToken cancellationToken)
        {
            // Cancellation is checked only here, before any token is taken; the read itself is not
            // given the token.
            cancellationToken.ThrowIfCancellationRequested();

            try
            {
                // Placed inside the try so that the finally still releases any tokens already
                // taken, even if starting the report or the read throws.
                ReportFetchingStart(partition);
            
                // The reader's Read is synchronous, so it is moved to the thread pool to keep the
                // calling thread free while the workbook is read.
                IExcelReadResult fileReadResult = await Task.Run(
                    ()=> _excelFileReader.Read(partition.FileReadRequest));

                ReportResult(fileReadResult);
            }
            finally 
            {
                // Runs on success and on failure, so trackers never stay marked as fetching after
                // this partition ends.
                ReportFetchingEnd(partition);
            }
        }

        /// <summary>
        /// The cast holds because ToPartition fills every request's components only with
        /// TrackerReadRequest instances.
        /// </summary>
        private void ReportFetchingEnd(Partition partition)
        {
            // ReSharper disable once PossibleNullReferenceException
            foreach (TrackerReadRequest request in partition.FileReadRequest.Components.Cast<TrackerReadRequest>())
            {
                request.ReportFetchingEnd();
            }
        }

        private void ReportFetchingStart(Partition partition)
        {
            // ReSharper disable once PossibleNullReferenceException
            foreach (TrackerReadRequest request in partition.FileReadRequest.Components.Cast<TrackerReadRequest>())
            {
                request.ReportFetchingStart();
            }
        }

        private void ReportResult(IExcelReadResultComponent result)
        {
            // Source ties a result back to the component that asked for it, which is how the
            // result finds its tracker; anything other than a TrackerReadRequest built here is
            // rejected.
            TrackerReadRequest request = result.Source as TrackerReadRequest;

            if (request == null)
            {
                throw new InvalidOperationException("The returned read result did not originate from our read request");
            }

            ConnectedDataServiceTracker<ExcelDataService> tracker = request.Tracker;
            // The token comes from ReportFetchingStart and is still set here, because
            // ReportFetchingEnd runs only after all results have been reported.
            IFetchingToken token = request.GetFetchingToken();

            // A failed component gives its tracker an error message and no data, and the other
            // components in the same file are still reported.
            if (result.Exception != null)
            {
                IDataErrorMessage errorMessage = ConvertToErrorMessage(result.Exception);
                tracker.ReportErrorMessage(errorMessage);
                return;
            }

            // The timestamp is taken in UTC when the result is reported, not when the workbook was
            // opened.
            ExternalData externalData = new ExternalData(result.Data.ToDenseDataStorage(), DateTime.UtcNow);
            tracker.ReportNewData(externalData, token);
        }

        private void ReportResult(IExcelReadResult fileReadRequest)
        {
            if (fileReadRequest == null)
            {
                throw new ArgumentNullException(nameof(fileReadRequest));
            }

            // A file-level exception on the result is not checked here; each component is reported
            // on its own.
            foreach (var fileRequest in fileReadRequest.Components)
            {
                ReportResult(fileRequest);
            }
        }

        /// <summary>
        /// Reads one definition directly, without trackers, partitions or fetching tokens, and
        /// raises every failure as an exception instead of reporting it.
        /// </summary>
        private async Task<RawData<ContentCell>> FetchCore(IExcelImportDefinition definition)
        {
            IExcelAddress address = definition.Address;
            IExcelRange range = address.Range;
            WorkbookInteraction rwMode = definition.GetReadWriteMode();
            // The same validator limits as the tracker path are applied, so both paths enforce the
            // same size restrictions.
            var readParameters = definition.ToReadParameters(_rangeValidator.MaxColumns, _rangeValidator.MaxRows, _rangeValidator.MaxCells);
            ImmutableArray<IExcelReadRequestComponent> requests = ImmutableArray.Create<IExcelReadRequestComponent>(new ExcelReadRequestComponent(range, readParameters.MappingStrategy, readParameters.ReadingInstruction, readParameters.PruningStrategy, readParameters.ScenarioValues));
            ExcelReadRequest fileReadRequest = new ExcelReadRequest(address.Workbook.FilePath, requests, rwMode);
            IExcelReadResult fileReadResult = await Task.Run(() => _excelFileReader.Read(fileReadRequest));

            // A file-level exception makes the components unusable, so it is thrown before the
            // components are looked at.
            if (fileReadResult.Exception != null)
            {
                throw new InvalidDataSourceException(ConvertToErrorMessage(fileReadResult.Exception), fileReadResult.Exception);
            }

            // Exactly one component was requested, so one result component is expected; a null
            // from ExclusiveOrDefault is treated as an invalid state.
            IExcelReadResultComponent readResult = fileReadResult.Components.ExclusiveOrDefault();

            if (readResult == null)
            {
                throw new InvalidOperationException("Did not receive a single read result component during fetch.");
            }

            if (readResult.Exception != null)
            {
                throw new InvalidDataSourceException(ConvertToErrorMessage(readResult.Exception), readResult.Exception);
            }

            // Returns raw cell data; the caller converts it to dense storage and stamps it.
            return readResult.Data;
        }

        /// <inheritdoc/>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public async Task<ExternalData> FetchAsync(IExcelImportDefinition definition)
        {
            if (definition == null)
            {
                throw new ArgumentNullException(nameof(definition));
            }

            // Only the four listed exception types are wrapped as UserViewableException; anything
            // else, including the InvalidOperationException from FetchCore, propagates unchanged.
            try
            {
                RawData<ContentCell> data = await FetchCore(definition);
                return new ExternalData(data.ToDenseDataStorage(), DateTime.UtcNow);
            }
            catch (InvalidDataSourceException ex)
            {
                throw UserViewableException.CreateFromException(ex);
            }
            catch (RangeExceedsLegalReadSizeException ex)
            {
                throw UserViewableException.CreateFromException(ex);
            }
            catch (UnsupportedFileException ex)
            {
                throw UserViewableException.CreateFromException(ex);
            }
            catch (InvalidPathException ex)
            {
                throw UserViewableException.CreateFromException(ex);
            }
        }

        /// <inheritdoc/>
        public Task FetchAsync(
            ConnectedDataServiceTracker<ExcelDataService> tracker,
            CancellationToken cancellationToken)
        {
            if (tracker == null)
            {
                throw new ArgumentNullException(nameof(tracker));
            }

            // Wraps the single tracker in an array so it takes the same partitioned path as a
            // batch.
            var trackers = ImmutableArray.Create(tracker);
            return FetchAsync(trackers, cancellationToken);
        }

        /// <inheritdoc/>
        public Task FetchAsync(
            ImmutableArray<ConnectedDataServiceTracker<ExcelDataService>> trackers,
            CancellationToken cancellationToken)
        {
            // An empty batch builds no partitions and completes at once.
            if (trackers.Length == 0)
            {
                return s_finishedTask;
            }

            // Each Fetch starts when it is called, so all partitions, and thus different
            // workbooks, are read at the same time. WhenAll completes after all of them finish and
            // faults if any partition's read failed.
            var partitions = CreateTrackerPartitions(trackers);
            var fileTasks = new Task[partitions.Length];

            for (int i = 0; i < partitions.Length; ++i)
            {
                fileTasks[i] = Fetch(partitions[i], cancellationToken);
            }        

            return Task.WhenAll(fileTasks);
        }

        /// <summary>
        /// Collects the trackers of one partition; the file path and mode come from the tracker
        /// that caused it to be created.
        /// </summary>
        private sealed class PartitionBuilder
        {
            private readonly IFilePath _filePath;
            private readonly IRangeValidator _rangeValidator;
            private readonly WorkbookInteraction _readWriteMode;
            private readonly List<ConnectedDataServiceTracker<ExcelDataService>> _trackers =
                new List<ConnectedDataServiceTracker<ExcelDataService>>();

            public PartitionBuilder(
                IFilePath filePath,
                IRangeValidator rangeValidator,
                WorkbookInteraction readWriteMode)
            {
                _filePath = filePath;
                _rangeValidator = rangeValidator;
                _readWriteMode = readWriteMode;
            }

            internal void Add(ConnectedDataServiceTracker<ExcelDataService> tracker)
            {
                if (tracker == null)
                {
                    throw new ArgumentNullException(nameof(tracker));
                }

                _trackers.Add(tracker);
            }

            /// <summary>
            /// Creates one TrackerReadRequest per tracker in add order, each using its own
            /// definition's range, and wraps them all in a single file request.
            /// </summary>
            internal Partition ToPartition()
            {
                ImmutableArray<ConnectedDataServiceTracker<ExcelDataService>> trackers = ImmutableArray.ToImmutableArray(_trackers);
                var builder = ImmutableArray.CreateBuilder<IExcelReadRequestComponent>(_trackers.Count);

                for (int i = 0; i < _trackers.Count; ++i)
                {
                    TrackerReadRequest request = new TrackerReadRequest(
                        trackers[i].DataService.Definition.Address.Range,
                        trackers[i],
                        _rangeValidator
                    );
                    builder.Add(request);
                }

                var requests = builder.ToImmutable();
                ExcelReadRequest fileReadRequest = new ExcelReadRequest(_filePath, requests, _readWriteMode);
                return new Partition(trackers, fileReadRequest);
            }
        }

        /// <summary>
        /// Two definitions are grouped when their workbook and read/write mode match, even if they
        /// read different ranges.
        /// </summary>
        private readonly struct PartitionKey
        {
            public PartitionKey(IExcelImportDefinition definition)
            {
                if (definition == null)
                {
                    throw new ArgumentNullException(nameof(definition));
                }

                Workbook = definition.Address.Workbook;
                ReadWriteMode = definition.GetReadWriteMode();
            }

            internal WorkbookInteraction ReadWriteMode { get; }

            internal Workbook Workbook { get; }

            public override bool Equals(object obj)
            {
                if (object.ReferenceEquals(this, obj))
                {
                    return true;
                }

                if (!(obj is PartitionKey tmp))
                {
                    return false;
                }

                return Workbook.Equals(tmp.Workbook)
                       && ReadWriteMode == tmp.ReadWriteMode;
            }

            public override int GetHashCode()
            {
                // Hashes the same two values Equals compares, so equal keys land in the same
                // dictionary bucket.
                return HashCode.Combine(Workbook, ReadWriteMode);
            }
        }

        /// <summary>
        /// Pairs a partition's trackers with the one file request that reads for all of them.
        /// </summary>
        private readonly struct Partition
        {
            public Partition(ImmutableArray<ConnectedDataServiceTracker<ExcelDataService>> trackers, ExcelReadRequest fileReadRequest)
            {
                Trackers = trackers;
                FileReadRequest = fileReadRequest ?? throw new ArgumentNullException(nameof(fileReadRequest));
            }

            internal ExcelReadRequest FileReadRequest { get; }

            internal ImmutableArray<ConnectedDataServiceTracker<ExcelDataService>> Trackers { get; }
        }

        /// <summary>
        /// One tracker's component of a file request. It carries that tracker's read parameters and
        /// holds its fetching token from the start of the partition read to its end.
        /// </summary>
        private sealed class TrackerReadRequest : IExcelReadRequestComponent
        {
            private readonly IExcelImportDefinition _definition;
            private IFetchingToken _fetchingToken;

            public TrackerReadRequest(
                IExcelRange range,
                ConnectedDataServiceTracker<ExcelDataService> tracker,
                IRangeValidator rangeValidator)
            {
                Range = range ?? throw new ArgumentNullException(nameof(range));
                Tracker = tracker ?? throw new ArgumentNullException(nameof(tracker));
                _definition = tracker.DataService.Definition;
                // Parameters are computed once, from the definition and the validator limits, when
                // the partition is built.
                Parameters = _definition.ToReadParameters(rangeValidator.MaxColumns, rangeValidator.MaxRows, rangeValidator.MaxCells);
            }

            public IExcelReadParameters Parameters { get; }

            public IDataKeyMappingStrategy MappingStrategy => Parameters.MappingStrategy;

            public PruningStrategy PruningStrategy => Parameters.PruningStrategy;

            public ReadingInstruction ReadingInstruction => Parameters.ReadingInstruction;

            public ImmutableArray<ExcelScenarioValue> ScenarioValues => Parameters.ScenarioValues;

            public IExcelRange Range { get; }

            internal ConnectedDataServiceTracker<ExcelDataService> Tracker { get; }

            internal IFetchingToken GetFetchingToken()
            {
                return _fetchingToken;
            }

            /// <summary>
            /// The field is cleared before Dispose, so a second end call disposes of nothing. A
            /// request that never started has a null token and is skipped.
            /// </summary>
            internal void ReportFetchingEnd()
            {
                IFetchingToken token = _fetchingToken;
                _fetchingToken = null;
                token?.Dispose();
            }

            internal void ReportFetchingStart()
            {
                // Overwrites any earlier token, so each start should be matched by an end before
                // the next start.
                _fetchingToken = Tracker.ReportFetching();
            }
        }
    }
}
