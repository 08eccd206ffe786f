/*
 * Decides whether the clipboard holds content that can be parsed to text content and has no Grunt
 * data, re-checking on each clipboard change through an Rx pipeline. Expected clipboard failures
 * count as false. Any other exception is passed to the top-level handler and also counts as false.
 * Dispose ends the subscription.
 */
using Dratanor.Events;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.IO;
using System;
using System.Reactive.Linq;
using Dratanor.Library.Clipboard;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior
{
    /// <summary>
    /// Evaluates whether we possibly can paste cell data. It only checks the clipboard data.
    /// </summary>
    public class CanPasteCellDataEvaluator : ICommandEvaluator, IDisposable
    {
        private readonly IClipboardDataService _clipboardDataService;
        private readonly IClipboardService _clipboardService;
        private readonly ITopLevelExceptionHandler _exceptionHandler;
        private readonly IDisposable _subscription;

        private EventSource<ICommandEvaluator, EventArgs> _canExecuteChanged;

        private bool _canExecute;

        public CanPasteCellDataEvaluator(IClipboardService clipboardService,
            IClipboardDataService clipboardDataService, ITopLevelExceptionHandler exceptionHandler)
        {
            _clipboardService = clipboardService ?? throw new ArgumentNullException(nameof(clipboardService));
            _clipboardDataService = clipboardDataService ?? throw new ArgumentNullException(nameof(clipboardDataService));
            _exceptionHandler = exceptionHandler ?? throw new ArgumentNullException(nameof(exceptionHandler));

            // StartWith's argument is evaluated right here, so the first check runs during
            // construction and is emitted before any clipboard change. DistinctUntilChanged then
            // suppresses repeated values. As a result OnCanExecuteChanged fires once for the
            // initial value, even if it is false, and afterwards only on real transitions.
            _subscription = _clipboardService.ClipboardChanged
                .Select(_ => CheckCanExecute())
                .StartWith(CheckCanExecute())
                .DistinctUntilChanged()
                .Subscribe(OnCanExecuteChanged);
        }

        public IEvent<ICommandEvaluator, EventArgs> CanExecuteChanged => _canExecuteChanged.Get();

        private bool CheckCanExecute()
        {
            try
            {
                // Because && short-circuits, HasGruntData is queried only when the parse check
                // succeeds.
                return _clipboardDataService.CanParseClipboardDataToTextContent() && !_clipboardService.HasGruntData();
            }
            catch (Exception ex) when (ex is ClipboardCantCloseException ||
                                       ex is ClipboardCantOpenException ||
                                       ex is ClipboardBadDataException)
            {
                // Open, close and bad-data clipboard failures simply mean nothing can be pasted,
                // and they are not reported.
                return false;
            }
            catch (Exception ex)
            {
                // Catching here keeps any exception out of the Select operator, so the Rx
                // subscription is not terminated by an error and keeps reacting to later clipboard
                // changes.
                _exceptionHandler.HandleException(ex);
                return false;
            }
        }

        private void OnCanExecuteChanged(bool canExecute)
        {
            // Unlike the counting evaluators, the pipeline has already filtered duplicates, so the
            // cache is assigned directly rather than compared.
            _canExecute = canExecute;
            _canExecuteChanged.Raise(this, EventArgs.Empty);
        }

        public bool CanExecute()
        {
            return _canExecute;
        }

        public void Dispose()
        {
            // Stops reacting to clipboard changes. The cached value stays at its last state.
            _subscription.Dispose();
        }

    }
}
