/*
 * Enables a command while the clipboard holds ModifierResourceData. It re-reads the clipboard on
 * each change notification and caches the yes/no answer for CanExecute().
 */
using System;
using System.Reactive.Linq;
using Dratanor.Events;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.IO;
using Dratanor.Foundation;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior
{
    public sealed class CanPasteModifiersEvaluator : ICommandEvaluator, IDisposable
    {
        private readonly IDisposable _subscription;

        public CanPasteModifiersEvaluator(IClipboardService clipboardService)
        {
            _clipboardService = clipboardService ?? throw new ArgumentNullException(nameof(clipboardService));
            // The ClipboardChanged payload is ignored, and each notification triggers a fresh
            // GetResourceData read, while StartWith supplies the read made here at construction.
            // DistinctUntilChanged lets the first value through, so OnCanExecuteChanged runs once
            // when the subscription is made even if the answer is false. After that it runs only
            // on a real flip.
            _subscription = _clipboardService.ClipboardChanged
                .Select(x => _clipboardService.GetResourceData<ModifierResourceData>())
                .StartWith(_clipboardService.GetResourceData<ModifierResourceData>())
                .Select(x => x.HasValue)
                .DistinctUntilChanged()
                .Subscribe(OnCanExecuteChanged);
        }

        public IEvent<ICommandEvaluator, EventArgs> CanExecuteChanged => _canExecuteChanged.Get();

        private void OnCanExecuteChanged(bool canExecute)
        {
            // The value is set before raising, so a handler calling CanExecute() reads the new
            // value.
            _canExecute = canExecute;
            _canExecuteChanged.Raise(this, EventArgs.Empty);
        }

        public bool CanExecute() => _canExecute;

        public void Dispose()
        {
            _subscription.Dispose();
        }

        private readonly IClipboardService _clipboardService;
        private EventSource<ICommandEvaluator, EventArgs> _canExecuteChanged;
        private bool _canExecute;
    }
}
