/*
 * Handles StartInsertTemplateCommand by opening a floating operation that hosts an
 * InsertTemplateVM. The view model is given the command container from the call context and the
 * global template repository.
 */
using Dratanor.Analytics;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Content;
using Dratanor.Oak.Core.Positioning;
using Dratanor.Oak.UI.ViewModels;

namespace Dratanor.Oak.UI.Behavior.Commands
{
    [VisualizeProgress]
    [TrackMetric("2748BD5A-06AE-4A76-906A-56A6A6DEBFDF")]
    public sealed class StartInsertTemplateCommandHandler : ICommandHandler<StartInsertTemplateCommand, ICommandContext>
    {
        private readonly IGlobalResources _globalResources;
        private readonly IUIHandler _uiHandler;

        public StartInsertTemplateCommandHandler(IGlobalResources globalResources, IUIHandler uIHandler)
        {
            _globalResources = globalResources;
            _uiHandler = uIHandler ?? throw new System.ArgumentNullException(nameof(uIHandler));
        }

        public void Execute(StartInsertTemplateCommand command, ICommandContext ctx)
        {
            // The content creator pairs a view-model factory with the "InsertTemplate" string.
            // ctx.Commands is captured so that the view model can issue commands in the same
            // context. TemplateRepository is read from global resources only when the factory
            // runs.
            var op = new UIFloatingAutoCloseOperation(new UIOperationContentCreator(() => new InsertTemplateVM(ctx.Commands,
                _globalResources.TemplateRepository), "InsertTemplate"));
            _uiHandler.Execute(op);
        }
    }
}
