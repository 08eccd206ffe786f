using System;
using System.ComponentModel;
using System.Windows.Input;

namespace Dratanor.UI.WpfControls
{
    /// <summary>
    /// The checked state of a menu entry, fed by an outside source, and the two commands that
    /// check or uncheck it.
    /// </summary>
    public sealed class CheckableItemVM : INotifyPropertyChanged, IDisposable
    {
        private readonly ICommand _checkCommand;
        private readonly ICommand _uncheckCommand;
        private readonly IDisposable _subscription;
        private bool _isChecked;

        /// <param name="selectionChanged">Subscribes the given callback to the checked state and
        /// returns the subscription.</param>
        public CheckableItemVM(ICommand checkCommand, ICommand uncheckCommand, Func<Action<bool>, IDisposable> selectionChanged)
        {
            _checkCommand = checkCommand ?? throw new ArgumentNullException(nameof(checkCommand));
            _uncheckCommand = uncheckCommand ?? throw new ArgumentNullException(nameof(uncheckCommand));
            _subscription = selectionChanged(value => IsChecked = value);
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public bool IsChecked
        {
            get => _isChecked;
            private set
            {
                if (_isChecked == value) return;
                _isChecked = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IsChecked)));
            }
        }

        /// <summary>
        /// Runs the uncheck command when checked and the check command otherwise; the state itself
        /// changes only when the source reports it.
        /// </summary>
        public void Toggle()
        {
            var command = IsChecked ? _uncheckCommand : _checkCommand;
            if (command.CanExecute(null))
                command.Execute(null);
        }

        public void Dispose() => _subscription.Dispose();
    }
}
