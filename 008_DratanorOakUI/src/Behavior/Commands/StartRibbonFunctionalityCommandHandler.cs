using System;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.UI.Commands;
using Dratanor.WebApi.Models;
using static Dratanor.Oak.UI.Commands.StartRibbonFunctionalityCommand;

namespace Dratanor.Oak.UI.Behavior.Commands
{
    /// <summary>
    /// The ribbon's insert and data buttons. With the licence capability the button's icon and
    /// screen tip name (Pro for templates, the visual grid and the connections; the chart editor for
    /// charts, Gantt charts and agendas) it starts the functionality, else it opens that
    /// functionality's licence prompt; Gantt charts and agendas, which need the chart editor as
    /// charts do, get the charts' prompt. The licence is read on every press, and what is started
    /// runs as the window's command container enables it (an agenda or Gantt chart switched off
    /// does nothing).
    /// </summary>
    public sealed class StartRibbonFunctionalityCommandHandler : ICommandHandler<StartRibbonFunctionalityCommand, ICommandContext>
    {
        private readonly IApplicationStateManager _applicationStateManager;

        public StartRibbonFunctionalityCommandHandler(IApplicationStateManager applicationStateManager)
        {
            _applicationStateManager = applicationStateManager ?? throw new ArgumentNullException(nameof(applicationStateManager));
        }

        public void Execute(StartRibbonFunctionalityCommand command, ICommandContext ctx)
        {
            var handler = command.Functionality switch
            {
                RibbonFunctionalities.Chart => Start(ctx, LicenseCapability.ChartEditor, new StartCreateChartObjectCommand(), new StartCreateChartObjectNeedProLicenseCommand()),
                RibbonFunctionalities.Gantt => Start(ctx, LicenseCapability.ChartEditor, new StartCreateGanttObjectCommand(), new StartCreateChartObjectNeedProLicenseCommand()),
                RibbonFunctionalities.CreateAgendaObject => Start(ctx, LicenseCapability.ChartEditor, new StartCreateAgendaChapterObjectCommand(), new StartCreateChartObjectNeedProLicenseCommand()),
                RibbonFunctionalities.VisualGrid => Start(ctx, LicenseCapability.Pro, new StartCreateEmptyTableCommand(), new StartCreateEmptyTableNeedProLicenseCommand()),
                RibbonFunctionalities.Template => Start(ctx, LicenseCapability.Pro, new StartInsertTemplateCommand(), new StartInsertTemplateNeedProLicenseCommand()),
                RibbonFunctionalities.ConnectionsManager => Start(ctx, LicenseCapability.Pro, new ShowDataConnectionManagerDialogCommand(), new ShowDataConnectionsNeedProLicensCommand()),
                _ => throw new NotSupportedException(command.Functionality.ToString())
            };

            handler.TryExecute();
        }

        private IStatefulCommandHandler Start<TStart, TPrompt>(ICommandContext ctx, LicenseCapability capability, TStart start, TPrompt prompt) =>
            _applicationStateManager.HasLicenseCapability(capability) ? ctx.Commands.Bake(start) : ctx.Commands.Bake(prompt);
    }
}
