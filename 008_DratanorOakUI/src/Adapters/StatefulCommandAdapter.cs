using System;
using System.Windows.Input;
using Dratanor.Oak.Core.Behavior;

namespace Dratanor.Oak.UI.Adapters
{
    /// <summary>
    /// Shows a baked stateful command handler as a WPF command: it can execute while the handler's
    /// evaluator last said so, and executing runs the handler.
    /// </summary>
    public sealed class StatefulCommandAdapter : ICommand, IDisposable
    {
        private readonly IStatefulCommandHandler _handler;
        private readonly IDisposable _subscription;
        private bool _canExecute;

        public StatefulCommandAdapter(IStatefulCommandHandler handler)
        {
            _handler = handler ?? throw new ArgumentNullException(nameof(handler));
            _subscription = handler.CanExecute.Subscribe(OnCanExecuteChanged);
        }

        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter) => _canExecute;

        public void Execute(object parameter) => _handler.TryExecute();

        public void Dispose() => _subscription.Dispose();

        private void OnCanExecuteChanged(bool canExecute)
        {
            if (_canExecute == canExecute) return;
            _canExecute = canExecute;
            CanExecuteChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
