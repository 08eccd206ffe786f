using System;
using System.Windows.Input;
using Dratanor.Events;
using Dratanor.Foundation;
using Dratanor.Library.Commands;
using Dratanor.Library.MVVM;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.NotificationSystem;
using Dratanor.Oak.UI.Interfaces;

namespace Dratanor.Oak.UI.ViewModels
{
    /// <summary>
    /// One notification shown in the overlay's notification panel; closing it asks the panel to
    /// remove it. Each of its commands runs baked with the window's command container.
    /// </summary>
    public sealed class NotificationVM : ViewModelBase, ICloseRequester
    {
        private EventSource<ICloseRequester, EventArgs> _requestClose;

        public NotificationVM(string text, AppNotificationType type, FunctionalList<IAppNotificationCommand> commands, IStatefulCommandHandlerContainer container)
        {
            Text = text;
            Type = type;
            Commands = commands;
            CloseCommand = new RelayCommand(() => _requestClose.Raise(this, EventArgs.Empty));
            ExecuteCommand = new RelayCommand<IAppNotificationCommand>(command => command.Bake(container).TryExecute());
        }

        public ICommand CloseCommand { get; }

        /// <summary>Runs the one of <see cref="Commands"/> it is given.</summary>
        public ICommand ExecuteCommand { get; }

        public FunctionalList<IAppNotificationCommand> Commands { get; }

        public IEvent<ICloseRequester, EventArgs> RequestClose => _requestClose.Get();

        public string Text { get; }

        public AppNotificationType Type { get; }
    }
}
