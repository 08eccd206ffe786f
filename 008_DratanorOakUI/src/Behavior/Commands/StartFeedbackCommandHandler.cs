using System;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Environment;
using Dratanor.Oak.Core.Positioning;
using Dratanor.Oak.UI.Commands;
using Dratanor.Oak.UI.ViewModels;
using Dratanor.WebApi;

namespace Dratanor.Oak.UI.Behavior.Commands
{
    /// <summary>
    /// Opens the feedback form in a popup window, set to the kind of feedback the button asked
    /// for; the form sends it through the web API.
    /// </summary>
    public sealed class StartFeedbackCommandHandler : ICommandHandler<StartFeedbackCommand, ICommandContext>
    {
        private readonly IApplicationStateManager _applicationStateManager;
        private readonly IEnvironment _environment;
        private readonly IUIHandler _uiHandler;
        private readonly IWebApiClient _webApiClient;

        public StartFeedbackCommandHandler(IWebApiClient webApiClient, IApplicationStateManager applicationStateManager,
            IEnvironment environment, IUIHandler uiHandler)
        {
            _webApiClient = webApiClient ?? throw new ArgumentNullException(nameof(webApiClient));
            _applicationStateManager = applicationStateManager ?? throw new ArgumentNullException(nameof(applicationStateManager));
            _environment = environment ?? throw new ArgumentNullException(nameof(environment));
            _uiHandler = uiHandler ?? throw new ArgumentNullException(nameof(uiHandler));
        }

        public void Execute(StartFeedbackCommand command, ICommandContext ctx)
        {
            _uiHandler.Execute(new PopupWindowUiOperation(
                () => new FeedbackVM(command.FeedbackType, _webApiClient, _applicationStateManager, _environment)));
        }
    }
}
