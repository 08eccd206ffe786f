/*
 * Tracks whether the clipboard holds Grunt content. Each ClipboardChanged value becomes true only
 * when it equals ClipboardContent.Grunt, and the stream is seeded with HasGruntData() for the
 * current state. CheckCanExecute stores changes and raises CanExecuteChanged.
 */
using Dratanor.Events;
using Dratanor.Oak.Core.IO;
using System;
using System.Reactive.Linq;

namespace Dratanor.Oak.Core.Behavior.Evaluators
{
    public sealed class CanPasteGruntDataEvaluator : ICommandEvaluator, IDisposable
    {
        private readonly IClipboardService _clipboardService;
        private readonly IDisposable _subscription;

        private EventSource<ICommandEvaluator, EventArgs> _canExecuteChanged;
        private bool _canExecute;

        public CanPasteGruntDataEvaluator(IClipboardService clipboardService)
        {
            _clipboardService = clipboardService ?? throw new ArgumentNullException(nameof(clipboardService));

            _subscription = _clipboardService.ClipboardChanged
                .Select(x => x == ClipboardContent.Grunt)
                .StartWith(_clipboardService.HasGruntData())
                .Subscribe(CheckCanExecute);
        }

        public IEvent<ICommandEvaluator, EventArgs> CanExecuteChanged => _canExecuteChanged.Get();

        /// <summary>
        /// Deduplicates by hand against the stored value, which starts false. A first value of
        /// false therefore raises nothing, and the sequence false, Grunt, Grunt, other raises the
        /// event twice.
        /// </summary>
        private void CheckCanExecute(bool canExecute)
        {
            if (canExecute == _canExecute)
            {
                return;
            }
            _canExecute = canExecute;
            _canExecuteChanged.Raise(this, EventArgs.Empty);
        }

        public bool CanExecute()
        {
            return _canExecute;
        }

        public void Dispose()
        {
            _subscription.Dispose();
        }
    }
}
