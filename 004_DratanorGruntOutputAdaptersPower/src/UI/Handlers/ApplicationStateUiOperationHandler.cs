using System;
using System.Windows;
using Window = System.Windows.Window;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Environment;
using Dratanor.Oak.Core.Positioning;
using Dratanor.Oak.Core.StateMachine;
using Dratanor.Oak.Core.StateMachine.Messages;
using Dratanor.UI.WindowOverlay;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.UI.Handlers
{
    /// <summary>
    /// Shows the view of the application's state (welcome, trial, update, wizard) in a window owned
    /// by the overlay: a pop-up view in a fixed-size window, a container view in a resizable one.
    /// A new view replaces the shown one, a state without a view closes it, and the user closing the
    /// window tells the state machine (<see cref="CloseViewMessage"/>). The window's resources hold the views
    /// (<see cref="ApplicationStateViews"/>), whose choices go through the operation's message pipe.
    /// </summary>
    public sealed class ApplicationStateUiOperationHandler : IUIOperationHandler<ApplicationStateUiOperation>
    {
        private readonly IStatefulCommandHandlerContainer _commands;
        private readonly IOverlay _overlay;
        private Window _shownWindow;

        public ApplicationStateUiOperationHandler(IOverlay overlay, IEnvironment environment, IApplicationStateManager stateManager, IStatefulCommandHandlerContainer commands)
        {
            _overlay = overlay ?? throw new ArgumentNullException(nameof(overlay));
            if (environment == null) throw new ArgumentNullException(nameof(environment));
            if (stateManager == null) throw new ArgumentNullException(nameof(stateManager));
            _commands = commands ?? throw new ArgumentNullException(nameof(commands));
        }

        public void Handle(ApplicationStateUiOperation operation)
        {
            var shown = _shownWindow;
            _shownWindow = null;
            shown?.Close();

            if (!operation.ApplicationView.HasValue)
                return;

            var view = operation.ApplicationView.Value;
            var window = new Window
            {
                Title = view.Title,
                Content = view,
                Resources = new ApplicationStateViews(operation.MessagePipe, _commands),
                SizeToContent = SizeToContent.WidthAndHeight,
                ResizeMode = view.ViewType == ApplicationViewType.PopUp ? ResizeMode.NoResize : ResizeMode.CanResize,
                ShowInTaskbar = false,
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
            };
            window.Closed += (sender, e) =>
            {
                // Closed by the user, not replaced: the state machine drops the view.
                if (_shownWindow == window)
                {
                    _shownWindow = null;
                    operation.MessagePipe(new CloseViewMessage(view));
                }
            };
            _overlay.SetAsOwner(window);
            _shownWindow = window;
            window.Show();
        }
    }
}
