/*
 * Updates or removes the legends of a chart plot definition. When the command's Delete flag is
 * set, only a DeleteChartLegendsProcess runs and the method returns. Otherwise a composite process
 * over the Project first maintains the plot definition's integrity for the given page object,
 * using the plot definition cloner. It then generates the legend using the page object upgrader
 * and the configuration. The three injected services are only handed on to those processes.
 */
using Dratanor.Analytics;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Behavior.Processes;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Cloning;
using Dratanor.Oak.Core.Configuration;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using Dratanor.Oak.Core.Upgrades;
using Dratanor.WebApi.Models;

namespace Dratanor.Oak.Core.Commands;

using IConfiguration = Dratanor.Oak.Core.Configuration.IConfiguration;

[TrackMetric("{194B1D7F-5A67-48E5-8696-ED70D3FE68CB}")]
[VisualizeProgress]
[HasValidLicense]
[AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<ChangeChartLegendsCommand, ICommandContext>), false, "CommandHandlers")]
public sealed class ChangeChartLegendsCommandHandler : ICommandHandler<ChangeChartLegendsCommand, ICommandContext>
{
    private readonly IConfiguration _configuration;
    private readonly IPageObjectUpgrader _pageObjectUpgrader;
    private readonly IUniqueCloner<IPlotDefinition> _plotDefinitionUniqueCloner;

    public ChangeChartLegendsCommandHandler(IPageObjectUpgrader pageObjectUpgrader, IUniqueCloner<IPlotDefinition> plotDefinitionUniqueCloner, IConfiguration configuration)
    {
        _pageObjectUpgrader = pageObjectUpgrader;
        _plotDefinitionUniqueCloner = plotDefinitionUniqueCloner;
        _configuration = configuration;
    }

    public void Execute(ChangeChartLegendsCommand command, ICommandContext commandContext)
    {
        // Deleting needs only the plot definition key, so the page object key is not used on this
        // path.
        if (command.Delete)
        {
            commandContext.Run(new DeleteChartLegendsProcess(command.PlotDefinitionKey));
            return;
        }

        // The array order is the order given to the composite, with integrity maintenance listed
        // before legend generation.
        CompositeProcess<Project> process = CompositeProcess.Create<Project>(
        [
            new MaintainPlotDefinitionIntegrityProcess(command.PageObjectKey, command.PlotDefinitionKey, _plotDefinitionUniqueCloner),
            new GenerateChartLegendProcess(command.PlotDefinitionKey, _pageObjectUpgrader, _configuration)
        ]);

        commandContext.Run(process);
    }
}
