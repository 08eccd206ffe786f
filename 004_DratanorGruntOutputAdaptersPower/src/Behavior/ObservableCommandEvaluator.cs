using System;
using Dratanor.Events;
using Dratanor.Oak.Core.Behavior;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior
{
    /// <summary>
    /// Takes an evaluator of Oak.Core.Evaluators, which tells through a stream whether its command
    /// can execute, into the window's command container, which asks and listens for changes.
    /// </summary>
    public sealed class ObservableCommandEvaluator : ICommandEvaluator, IDisposable
    {
        private readonly IDisposable _subscription;

        public ObservableCommandEvaluator(Oak.Core.Evaluators.ICommandEvaluator evaluator)
        {
            if (evaluator == null)
                throw new ArgumentNullException(nameof(evaluator));

            _subscription = evaluator.CanExecute.Subscribe(OnCanExecuteChanged);
        }

        public IEvent<ICommandEvaluator, EventArgs> CanExecuteChanged => _canExecuteChanged.Get();

        public bool CanExecute() => _canExecute;

        public void Dispose()
        {
            _subscription.Dispose();
        }

        private void OnCanExecuteChanged(bool canExecute)
        {
            if (canExecute != _canExecute)
            {
                _canExecute = canExecute;
                _canExecuteChanged.Raise(this, EventArgs.Empty);
            }
        }

        private EventSource<ICommandEvaluator, EventArgs> _canExecuteChanged;
        private bool _canExecute;
    }
}
