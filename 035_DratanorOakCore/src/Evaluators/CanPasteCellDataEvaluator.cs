/*
 * Tracks whether clipboard content can be pasted as cell text. On start and on every clipboard
 * change it checks, asynchronously, that the clipboard parses to text content and holds no Grunt
 * data, then shares the latest answer with all subscribers until disposed.
 */
using Dratanor.Library.Clipboard;
using Dratanor.Oak.Core.IO;
using System.Globalization;
using System.Reactive.Concurrency;
using System.Reactive.Subjects;
using System.Reactive;
using System.Reactive.Linq;

namespace Dratanor.Oak.Core.Evaluators;

public sealed class CanPasteCellDataEvaluator : ICanPasteCellDataEvaluator, IDisposable
{
    #region Constructors

    public CanPasteCellDataEvaluator(IClipboardService clipboardService, IClipboardDataService clipboardDataService, IScheduler scheduler, ITopLevelExceptionHandler exceptionHandler)
    {
        _clipboardService = clipboardService;
        _clipboardDataService = clipboardDataService;
        _scheduler = scheduler;
        _exceptionHandler = exceptionHandler;

        // Switch drops the result of a check still running when a newer clipboard change arrives,
        // so a stale answer cannot replace a fresh one. Replay(1) hands late subscribers the last
        // value.
        _canExecute = _clipboardService.ClipboardChanged
            .Select(_ => Unit.Default)
            .StartWith(Unit.Default)
            .Select(_ => Observable.FromAsync(CheckCanExecute, _scheduler))
            .Switch()
            .DistinctUntilChanged()
            .Replay(1);

        // Connecting here starts the first check immediately, and the connection stays open until
        // Dispose.
        _connection = _canExecute.Connect();
    }

    #endregion

    #region Properties

    public IObservable<bool> CanExecute => _canExecute.AsObservable();

    #endregion

    #region Methods

    private async Task<bool> CheckCanExecute()
    {
        try
        {
            var canParse = await _clipboardDataService.CanParseClipboardDataToTextContentAsync(CultureInfo.CurrentCulture);
            var hasGruntData = await _clipboardService.HasGruntDataAsync();
            // True only when parsing is possible and no Grunt data is present, so parseable text
            // together with Grunt data gives false.
            return canParse && !hasGruntData;
        }
        catch (Exception ex) when (ex is ClipboardCantCloseException or ClipboardCantOpenException or ClipboardBadDataException or ClipboardOutOfMemoryException)
        {
            // Known clipboard access failures count as "cannot paste" and are not reported. Any
            // other exception goes to the top-level handler and also yields false.
            return false;
        }
        catch (Exception ex)
        {
            _exceptionHandler.HandleException(ex);
            return false;
        }
    }

    public void Dispose()
    {
        _connection.Dispose();
    }

    #endregion

    #region Fields

    private readonly IConnectableObservable<bool> _canExecute;
    private readonly IDisposable _connection;
    private readonly IClipboardService _clipboardService;
    private readonly IClipboardDataService _clipboardDataService;
    private readonly ITopLevelExceptionHandler _exceptionHandler;
    private readonly IScheduler _scheduler;

    #endregion
}
