/*
 * Turns position linking of one agenda page object on or off. Unlinking runs the link change
 * alone. Linking also runs HarmonizeAgendaPageObjectPositionsProcess for the same key, and both
 * run inside one composite process.
 */
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.Agenda;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using Dratanor.WebApi.Models;

namespace Dratanor.Oak.Core.Commands.Agenda;

public sealed record LinkAgendaPageObjectPositionCommand(
    PageObjectKey PageObjectKey,
    bool Link);

[VisualizeProgress]
[Analytics.TrackMetric("2ffd3754-e842-492d-818d-f46bb4ba7040")]
[RequiredLicenseCapability(LicenseCapability.Manipulation)]
[AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<LinkAgendaPageObjectPositionCommand, ICommandContext>), false, "CommandHandlers")]
public sealed class LinkAgendaPageObjectPositionCommandHandler : ICommandHandler<LinkAgendaPageObjectPositionCommand, ICommandContext>
{
    public void Execute(LinkAgendaPageObjectPositionCommand command, ICommandContext ctx)
    {
        var changeProcess = new LinkAgendaPageObjectPositionProcess(command.PageObjectKey, command.Link);

        // With Link false nothing is harmonized, and the handler returns after the single change.
        if (!command.Link)
        {
            ctx.Run(changeProcess);

            return;
        }

        var harmonizeProcess = HarmonizeAgendaPageObjectPositionsProcess.Create(command.PageObjectKey);

        // The link change is listed before the harmonization, so the harmonization is queued after
        // the object is marked linked.
        var compositeProcess = CompositeProjectProcess.Create([changeProcess, harmonizeProcess]);

        ctx.Run(compositeProcess);
    }
}
