using System;
using System.Collections.Generic;
using System.Windows.Input;

namespace Dratanor.Library.MVVM
{
    /// <summary>
    /// Represents a command view model that provides command handling capabilities.
    /// </summary>
    public abstract class CommandViewModel : ViewModelBase, ICommandSink
    {
        /// <summary>
        /// Lookup uses the command's own equality, which is reference equality unless the command
        /// type overrides it.
        /// </summary>
        private readonly Dictionary<ICommand, CommandCallbacks> _commandToCallbacksMap =
            new Dictionary<ICommand, CommandCallbacks>();

        /// <summary>
        /// Determines whether the specified command can be executed.
        /// </summary>
        /// <param name="command">The command to check for execution.</param>
        /// <param name="parameter">The parameter to pass to the command's callback method.</param>
        /// <param name="handled">
        /// When the method returns, this parameter indicates whether the command was handled or not.
        /// </param>
        /// <returns>
        /// <c>true</c> if the command can be executed; otherwise, <c>false</c>.
        /// </returns>
        public virtual bool CanExecuteCommand(ICommand command, object parameter, out bool handled)
        {
            if (command == null)
            {
                throw new ArgumentNullException(nameof(command));
            }

            // When handled is false, the return value is also false. Callers should then fall back
            // to another handler.
            if (_commandToCallbacksMap.ContainsKey(command))
            {
                handled = true;
                return _commandToCallbacksMap[command].CanExecute(parameter);
            }

            // Assigns false to handled and returns it, so an unregistered command reports that it
            // cannot execute.
            return handled = false;
        }

        /// <summary>
        /// Executes the specified command if it has been registered with a callback method.
        /// </summary>
        /// <param name="command">The command to execute.</param>
        /// <param name="parameter">The parameter to pass to the command's callback method.</param>
        /// <param name="handled">
        /// When the method returns, this parameter indicates whether the command was handled or not.
        /// </param>
        public virtual void ExecuteCommand(ICommand command, object parameter, out bool handled)
        {
            if (command == null)
            {
                throw new ArgumentNullException(nameof(command));
            }

            if (_commandToCallbacksMap.ContainsKey(command))
            {
                handled = true;
                // handled is already true when the callback runs. An exception from Execute
                // propagates to the caller.
                _commandToCallbacksMap[command].Execute(parameter);
            }
            else
            {
                handled = false;
            }
        }

        /// <summary>
        /// Registers a command with the specified callbacks.
        /// </summary>
        /// <param name="command">The command to register.</param>
        /// <param name="canExecute">The predicate that determines whether the command can execute.</param>
        /// <param name="execute">The action to perform when the command is executed.</param>
        public void RegisterCommand(ICommand command, Predicate<object> canExecute, Action<object> execute)
        {
            // All three arguments are required, so stored callbacks never need null checks when
            // invoked.
            if (command == null)
            {
                throw new ArgumentNullException(nameof(command));
            }

            if (canExecute == null)
            {
                throw new ArgumentNullException(nameof(canExecute));
            }

            if (execute == null)
            {
                throw new ArgumentNullException(nameof(execute));
            }

            // The indexer replaces an existing registration for the same command instead of
            // throwing.
            _commandToCallbacksMap[command] = new CommandCallbacks(canExecute, execute);
        }

        /// <summary>
        /// Unregisters the specified command.
        /// </summary>
        /// <param name="command">The command to unregister.</param>
        public void UnregisterCommand(ICommand command)
        {
            if (command == null)
            {
                throw new ArgumentNullException(nameof(command));
            }

            // Unregistering a command that was never registered does nothing.
            if (_commandToCallbacksMap.ContainsKey(command))
            {
                _commandToCallbacksMap.Remove(command);
            }
        }

        /// <summary>
        /// Represents the necessary callback methods for a command.
        /// </summary>
        private struct CommandCallbacks
        {
            public readonly Predicate<object> CanExecute;
            public readonly Action<object> Execute;

            public CommandCallbacks(Predicate<object> canExecute, Action<object> execute)
            {
                CanExecute = canExecute;
                Execute = execute;
            }
        }
    }
}
