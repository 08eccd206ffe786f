/*
 * Command handling that harmonizes agenda page objects by giving each the position of a source
 * object. The handler runs a HarmonizeAgendaObjectProcess with the source key and a Process that
 * decides per object what the harmonized result is.
 */
using Dratanor.Analytics;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using Dratanor.WebApi.Models;

namespace Dratanor.Oak.Core.Commands.Agenda;

public sealed record HarmonizeAgendaObjectBoundsCommand(PageObjectKey SourceKey);

[VisualizeProgress]
[RequiredLicenseCapability(LicenseCapability.Manipulation)]
[TrackMetric("90797C9B-7426-435D-BF65-5202077594FC")]
public sealed class HarmonizeAgendaObjectBoundsCommandHandler : ICommandHandler<HarmonizeAgendaObjectBoundsCommand, ICommandContext>
{
    public void Execute(HarmonizeAgendaObjectBoundsCommand command, ICommandContext ctx)
        => ctx.Run(new HarmonizeAgendaObjectProcess(command.SourceKey, new Process()));

    private sealed class Process : IHarmonizeProcess<IAgendaPageObject>
    {
        public IAgendaPageObject Resolve(IAgendaPageObject input, IAgendaPageObject source)
        {
            // The source itself is returned as is, so it is not moved onto its own position.
            if (input == source)
            {
                return input;
            }

            // The cast restores the agenda interface on the result of WithPosition.
            return (IAgendaPageObject)input.WithPosition(source.Position);
        }
    }
}
