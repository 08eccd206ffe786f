using System;
using System.Windows.Input;

namespace Dratanor.Library.Commands
{
    /// <summary>
    /// A command that is never enabled, for menu entries and buttons that are shown but cannot be
    /// used.
    /// </summary>
    public sealed class DisabledCommand : ICommand
    {
        public static DisabledCommand Instance { get; } = new DisabledCommand();

        private DisabledCommand()
        {
        }

        /// <summary>
        /// The command never becomes enabled, so there is nothing to announce.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            add { }
            remove { }
        }

        public bool CanExecute(object parameter) => false;

        public void Execute(object parameter)
        {
        }
    }
}
