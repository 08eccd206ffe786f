/*
 * Wraps a stateful command handler as an ICommand for a menu item, carrying its name, icon and
 * hotkey. CanExecute and Execute ignore the command parameter and forward to the handler, and the
 * handler's CanExecuteChanged is re-raised as this adapter's own event.
 */
using Dratanor.Events;
using Dratanor.Input;
using Dratanor.Library.Meta;
using System;
using System.Windows.Input;

namespace Dratanor.Oak.Core.Behavior.MenuItemCommands
{
    public class StatefullCommandMenuItemAdapter : ICommand
    {
        private EventListener _listener;

        public StatefullCommandMenuItemAdapter(IStatefulCommandHandler handler, string name, AbstractIcons icon, Hotkey hotkey)
        {
            Name = name ?? throw new ArgumentNullException(nameof(name));
            Icon = icon;
            Hotkey = hotkey;
            _handler = handler ?? throw new ArgumentNullException(nameof(handler));

            _listener.SubscribeWeak<ICommandEvaluator, EventArgs>(
                _handler.CanExecuteChanged,
                OnCanExecuteChanged);
        }

        public IStatefulCommandHandler _handler { get; }

        public string Name { get; }

        public AbstractIcons Icon { get; }

        public Hotkey Hotkey { get; }

        public event EventHandler CanExecuteChanged;

        private void OnCanExecuteChanged(ICommandEvaluator sender, EventArgs args)
        {
            // The adapter, not the handler, is the sender, so bound controls see their own command
            // change and query CanExecute again.
            CanExecuteChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// The parameter is never passed on because the handler's methods take none.
        /// </summary>
        public bool CanExecute(object parameter) {
            return _handler.CanExecute();
        }

        public void Execute(object parameter) {
            _handler.Execute();
        }
    }
}
