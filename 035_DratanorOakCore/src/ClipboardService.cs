/*
 * Tracks what kind of data the clipboard holds and reads application data from it. Each change
 * reported by the clipboard hook, plus one at construction, starts an asynchronous classification
 * on the given scheduler, and the latest result is stored in Content and replayed to subscribers
 * of ClipboardChanged. The "GruntObject" format carries a serialized container whose resource data
 * GetResourceData returns. The synchronous members block on their asynchronous counterparts.
 * Clipboard access errors become empty or false results rather than exceptions.
 */
using System.IO;
using System.Net.Mime;
using System.Reactive;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using Dratanor.Data.Primitives.Excel;
using Dratanor.Data.Readers.Clipboard;
using Dratanor.Foundation;
using Dratanor.Library.Clipboard;
using Dratanor.Logging;
using Dratanor.Oak.Core.IO;

namespace Dratanor.Oak.Core;

public sealed class ClipboardService : IClipboardService
{
    /// <summary>
    /// Replays only the most recent classification, so a late subscriber gets the current content
    /// at once.
    /// </summary>
    private readonly IConnectableObservable<ClipboardContent> _clipboardChanged;

    private readonly IClipboardHook _clipboardHook;
    private readonly Library.Clipboard.IClipboard _clipboard;
    /// <summary>
    /// Holds both the subscription that updates Content and the Connect handle, so disposing it
    /// stops classification.
    /// </summary>
    private readonly IDisposable _connection;
    private readonly IExcelClipboardReader _excelClipboardReader;

    private readonly Dratanor.Serialization.IIOFactory _ioFactory;
    private readonly ILogger _logger;
    private readonly IScheduler _scheduler;
    private readonly Dratanor.Serialization.ISerializationService _serializationService;

    public ClipboardService(
        Library.Clipboard.IClipboard clipboard,
        IExcelClipboardReader excelClipboardReader,
        IClipboardHook clipboardHook,
        Dratanor.Serialization.IIOFactory ioFactory,
        ILogger logger,
        IScheduler scheduler,
        IClipboardConfiguration clipboardConfiguration,
        Dratanor.Serialization.ISerializationService serializationService)
    {
        _clipboard = clipboard;
        _excelClipboardReader = excelClipboardReader;
        _clipboardHook = clipboardHook;
        _ioFactory = ioFactory;
        _logger = logger;
        _scheduler = scheduler;
        Configuration = clipboardConfiguration;
        _serializationService = serializationService;

        // StartWith classifies once at construction without waiting for a change. Switch drops a
        // check that is still running when a newer change arrives, so an older result cannot
        // overwrite a newer one. Both the check and its continuation run on _scheduler.
        _clipboardChanged = _clipboardHook.ClipboardChanged
            .Select(_ => Unit.Default)
            .StartWith(Unit.Default)
            .ObserveOn(_scheduler)
            .Select(_ => Observable.FromAsync(GetContentTypeAsync, _scheduler))
            .Switch()
            .Replay(1);

        // Content stays at its default value until the first classification completes.
        _connection = new System.Reactive.Disposables.CompositeDisposable(
            _clipboardChanged.Subscribe(content => Content = content),
            _clipboardChanged.Connect());
    }

    /// <inheritdoc />
    public IObservable<ClipboardContent> ClipboardChanged => _clipboardChanged.AsObservable();

    /// <inheritdoc />
    public IClipboardConfiguration Configuration { get; }

    /// <inheritdoc />
    public ClipboardContent Content { get; private set; }

    // The clipboard answers at once on the thread that holds it, so waiting for the reads below
    // does not hold the caller up.
    /// <inheritdoc />
    public Maybe<IResourceData> GetResourceData()
    {
        // A null result, from no data, unreadable data or a caught error, becomes an empty Maybe.
        var data = GetResourceDataAsync().GetAwaiter().GetResult();
        return data == null ? Maybe<IResourceData>.Empty : new Maybe<IResourceData>(data);
    }

    /// <inheritdoc />
    public Maybe<T> GetResourceData<T>() where T : class, IResourceData => GetResourceDataAsync<T>().GetAwaiter().GetResult();

    /// <inheritdoc />
    public bool HasExcelData() => HasExcelDataAsync().GetAwaiter().GetResult();

    /// <inheritdoc />
    public bool TryGetExcelAddress(out ExcelAddress excelAddress)
    {
        // Only the four clipboard access exceptions are caught here; any other error from the
        // reader reaches the caller.
        try
        {
            var result = _excelClipboardReader.ReadExcelAddressAsync().GetAwaiter().GetResult();

            // The reader leaves the workbook null for a workbook that is not saved yet.
            excelAddress = result?.Workbook == null ? null : new ExcelAddress(result.Workbook, result.ExcelRange);
        }
        catch (Exception e) when (e is ClipboardCantOpenException or ClipboardCantCloseException or
                                      ClipboardBadDataException or ClipboardOutOfMemoryException)
        {
            // Ignore clipboard query exceptions
            excelAddress = null;
        }

        // True only when the reader returned a result that has a workbook.
        return excelAddress != null;
    }

    /// <inheritdoc />
    public bool HasGruntData() => HasGruntDataAsync().GetAwaiter().GetResult();

    /// <summary>
    /// Anything other than a byte array yields null; the bytes are read as a
    /// GruntClipboardDataContainer through the serialization service, and its ClipboardData is
    /// returned.
    /// </summary>
    private IResourceData? GetResourceData(object? gruntData)
    {
        if (gruntData is not byte[] gruntArray)
            return null;

        using var stream = new MemoryStream(gruntArray);

        var container =
            _serializationService.Deserialize<GruntClipboardDataContainer>(_ioFactory, stream);

        return container.ClipboardData;
    }

    public void Dispose()
    {
        _connection.Dispose();
    }

    /// <inheritdoc />
    public async Task<ClipboardContent> GetContentTypeAsync()
    {
        // Excel is tested first, so a clipboard holding both kinds is classified as Excel; since
        // both checks return false on error, a failing clipboard yields Other.
        if (await HasExcelDataAsync())
            return ClipboardContent.Excel;

        if (await HasGruntDataAsync())
            return ClipboardContent.Grunt;

        return ClipboardContent.Other;
    }

    /// <inheritdoc />
    public async Task<IResourceData?> GetResourceDataAsync()
    {
        try
        {
            // When the format is absent, null is returned without reading any data.
            if (!await _clipboard.ContainsDataAsync("GruntObject"))
                return null;

            // Get the object object from the grunt's IDataObject
            var gruntData = await _clipboard.GetDataAsync("GruntObject");
            if (gruntData == null) return null;

            return GetResourceData(gruntData);
        }
        catch (Exception e) when (e is ClipboardCantOpenException or ClipboardCantCloseException or
                                      ClipboardBadDataException or ClipboardOutOfMemoryException)
        {
            // Ignore clipboard query exceptions
            return null;
        }
        catch (Exception e)
        {
            // Errors other than clipboard access failures are logged and also turn into null.
            Logger.Log(e);
            return null;
        }
    }

    /// <inheritdoc />
    public async Task<T?> GetResourceDataAsync<T>()
        where T : class, IResourceData
    {
        // Yields null when the data is of another type, as well as when none is present.
        return await GetResourceDataAsync() as T;
    }

    /// <inheritdoc />
    public async Task<bool> HasExcelDataAsync()
    {
        try
        {
            return await _excelClipboardReader.HasExcelDataAsync();
        }
        catch (Exception e)
        {
            // Every exception is logged here, including clipboard access failures, unlike
            // HasGruntDataAsync.
            _logger.Log(e);
            return false;
        }
    }

    /// <inheritdoc />
    public async Task<bool> HasGruntDataAsync()
    {
        try
        {
            return await _clipboard.ContainsDataAsync("GruntObject");
        }
        catch (Exception e) when (e is ClipboardCantOpenException or ClipboardCantCloseException or
                                      ClipboardBadDataException or ClipboardOutOfMemoryException)
        {
            // Ignore clipboard query exceptions
            return false;
        }
        catch (Exception e)
        {
            _logger.Log(e);
            return false;
        }
    }
}
