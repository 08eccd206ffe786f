using System;
using System.Windows.Input;
using Dratanor.Events;
using Dratanor.Oak.Core.Behavior;

namespace Dratanor.Oak.UI.Adapters
{
    /// <summary>
    /// Shows a baked stateful command handler as a WPF command: it can execute while the handler's
    /// evaluator says so, and executing runs the handler.
    /// </summary>
    public sealed class StatefulCommandAdapter : ICommand, IDisposable
    {
        private readonly IStatefulCommandHandler _handler;
        private readonly IDisposable _subscription;

        public StatefulCommandAdapter(IStatefulCommandHandler handler)
        {
            _handler = handler ?? throw new ArgumentNullException(nameof(handler));
            _subscription = handler.CanExecuteChanged.From().Subscribe(_ => CanExecuteChanged?.Invoke(this, EventArgs.Empty));
        }

        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter) => _handler.CanExecute();

        public void Execute(object parameter) => _handler.TryExecute();

        public void Dispose() => _subscription.Dispose();
    }
}
