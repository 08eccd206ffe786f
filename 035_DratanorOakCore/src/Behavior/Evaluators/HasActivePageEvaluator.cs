/*
 * Enables a command only while the window has an active page. The ActivePageChanged event is
 * turned into an observable of page keys, seeded with the current ActivePageKey, mapped to
 * HasValue, and passed to SetCanExecute.
 */
using Dratanor.Events;
using Dratanor.Oak.Core.DocumentModel;
using System;
using System.Reactive.Linq;

namespace Dratanor.Oak.Core.Behavior.Evaluators
{
    public class HasActivePageEvaluator : ICommandEvaluator, IDisposable
    {
        private readonly IDisposable _subscription;
        private EventSource<ICommandEvaluator, EventArgs> _canExecuteChanged;

        private bool _canExecute;
        private IWindow _window;

        public HasActivePageEvaluator(IWindow window)
        {
            _window = window ?? throw new ArgumentNullException(nameof(window));

            _subscription = EventObservable.From(_window.ActivePageChanged)
                .Select(x => x.Value)
                .StartWith(_window.ActivePageKey)
                .Select(x => x.HasValue)
                .Subscribe(SetCanExecute);
        }

        public IEvent<ICommandEvaluator, EventArgs> CanExecuteChanged => _canExecuteChanged.Get();

        private void OnCanExecuteChanged()
        {
            _canExecuteChanged.Raise(this, EventArgs.Empty);
        }

        /// <summary>
        /// Ignores repeats of the stored value, which starts false. Switching from one active page
        /// to another raises nothing; the event fires only when a page key appears or disappears.
        /// </summary>
        private void SetCanExecute(bool canExecute)
        {
            if (_canExecute == canExecute)
            {
                return;
            }

            _canExecute = canExecute;
            OnCanExecuteChanged();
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
