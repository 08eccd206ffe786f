/*
 * Reports whether the clipboard holds modifier resource data. On start and on every clipboard
 * change it reads that data asynchronously and maps a non-null result to true. The latest answer
 * is kept hot and replayed for subscribers until disposed.
 */
using Dratanor.Logging;
using Dratanor.Oak.Core.IO;
using System.Reactive.Concurrency;
using System.Reactive.Subjects;
using System.Reactive;
using System.Reactive.Linq;

namespace Dratanor.Oak.Core.Evaluators;

public sealed class CanPasteModifiersEvaluator : ICanPasteModifiersEvaluator, IDisposable
{
    #region Constructors

    public CanPasteModifiersEvaluator(IClipboardService clipboardService, IScheduler scheduler, ILogger logger)
    {
        _clipboardService = clipboardService;
        _scheduler = scheduler;
        _logger = logger;

        // Switch discards an older read still in flight when the clipboard changes again.
        // DistinctUntilChanged stops repeated equal answers from reaching subscribers.
        _canExecute = _clipboardService.ClipboardChanged
            .Select(_ => Unit.Default)
            .StartWith(Unit.Default)
            .Select(_ => Observable.FromAsync(GetResourceDataAsync, _scheduler))
            .Switch()
            .Select(x => x is not null)
            .DistinctUntilChanged()
            .Replay(1);

        _connection = _canExecute.Connect();
    }

    #endregion

    #region Properties

    public IObservable<bool> CanExecute => _canExecute.AsObservable();

    #endregion

    #region Methods

    private async Task<ModifierResourceData?> GetResourceDataAsync()
    {
        try
        {
            return await _clipboardService.GetResourceDataAsync<ModifierResourceData>();
        }
        catch (Exception ex)
        {
            // Any read failure is logged and mapped to null, which the pipeline turns into false.
            _logger.Log(ex);
            return null;
        }
    }

    public void Dispose()
    {
        // Disconnecting stops further clipboard checks, and existing subscribers receive no more
        // values.
        _connection.Dispose();
    }

    #endregion

    #region Fields

    private readonly IConnectableObservable<bool> _canExecute;
    private readonly IDisposable _connection;
    private readonly IClipboardService _clipboardService;
    private readonly ILogger _logger;
    private readonly IScheduler _scheduler;

    #endregion
}
