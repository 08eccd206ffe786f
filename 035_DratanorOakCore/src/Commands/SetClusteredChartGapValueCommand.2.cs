/*
 * Handles the command that changes a clustered chart's gap value. It wraps a
 * SetClusteredChartGapValueProcess carrying the command's GapSize in a ChangePlotDefinitionProcess
 * aimed at the command's plot definition key, then runs it on the context.
 */
using Dratanor.Analytics;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Processes.PlotDefinitionProcesses;
using Dratanor.Oak.Core.Processes.ProjectProcesses;

namespace Dratanor.Oak.Core.Commands;

/// <summary>
/// Registered with a scoped lifestyle under ICommandHandlerBase in the "CommandHandlers" group, and
/// gated on the Edit license capability.
/// </summary>
[TrackMetric("346339C7-F7AE-4316-BEAC-07EB4963EB4F")]
[VisualizeProgress]
[AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<SetClusteredChartGapValueCommand, ICommandContext>), false, "CommandHandlers")]
[RequiredLicenseCapability(Dratanor.WebApi.Models.LicenseCapability.Edit)]
public sealed class SetClusteredChartGapValueCommandHandler : ICommandHandler<SetClusteredChartGapValueCommand, ICommandContext>
{
    public void Execute(SetClusteredChartGapValueCommand command, ICommandContext ctx)
    {
        ctx.Run(
            new ChangePlotDefinitionProcess(
                command.PlotDefinitionKey,
                new SetClusteredChartGapValueProcess(command.GapSize))
            );
    }
}
