/*
 * Sets where tick marks sit on a plot's category axis. The command carries a TickmarkPosition and
 * a plot key. The handler wraps a tickmark process in a plot-definition change and runs it through
 * the command context.
 */
using Dratanor.Analytics;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Processes.PlotDefinitionProcesses;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using Dratanor.WebApi.Models;


namespace Dratanor.Oak.Core.Commands
{
    public sealed class SetCategoryAxisTickmarkPositionCommand
    {
        /// <summary>
        /// Takes the position first and then the key, which is the reverse of the order in which
        /// the properties are declared.
        /// </summary>
        public SetCategoryAxisTickmarkPositionCommand(TickmarkPosition tickmarkPosition, PlotDefinitionKey plotDefinitionKey)
        {
            TickmarkPosition = tickmarkPosition;
            PlotDefinitionKey = plotDefinitionKey;
        }

        public PlotDefinitionKey PlotDefinitionKey { get; }

        public TickmarkPosition TickmarkPosition { get; }
    }

    /// <summary>
    /// Requires the Edit capability and is registered as the scoped handler for this command.
    /// </summary>
    [TrackMetric("211a87dd-92fb-4999-b5b7-06e4c4ed21bd"), RequiredLicenseCapability(LicenseCapability.Edit), VisualizeProgress]
    [AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<SetCategoryAxisTickmarkPositionCommand, ICommandContext>), false, "CommandHandlers", null)]
    public sealed class SetCategoryAxisTickmarkPositionCommandHandler
        : ICommandHandler<SetCategoryAxisTickmarkPositionCommand, ICommandContext>
    {
        public void Execute(SetCategoryAxisTickmarkPositionCommand command, ICommandContext ctx)
        {
            // The type argument IPlotDefinitionWithCategoryAxis types the change to plot
            // definitions that expose a category axis, where the callout command uses the broader
            // IPlotDefinition.
            ctx.Run(ChangePlotDefinitionProcess.Create<IPlotDefinitionWithCategoryAxis>(command.PlotDefinitionKey, new SetCategoryAxisTickmarkPositionProcess(command.TickmarkPosition)));
        }
    }
}
