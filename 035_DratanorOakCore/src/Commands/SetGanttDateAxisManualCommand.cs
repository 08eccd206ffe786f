/*
 * Sets a fixed date range on a Gantt object's axis. The handler groups a minimum step and a
 * maximum step into one composite process. It wraps that composite in a page-object change for the
 * given key and runs it through the command context in a single Run call.
 */
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.PageObjectProcesses;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using Dratanor.WebApi.Models;
using System.Runtime.InteropServices;

namespace Dratanor.Oak.Core.Commands;

public sealed record SetGanttDateAxisManualCommand(PageObjectKey PageObjectKey, DateTime MinValue, DateTime MaxValue);

[VisualizeProgress]
[Analytics.TrackMetric("{C2BB2EF9-5A9C-4463-ADC6-EE6830948132}")]
[RequiredLicenseCapability(LicenseCapability.Edit)]
[AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<SetGanttDateAxisManualCommand, ICommandContext>), false, "CommandHandlers", null)]
public sealed class SetGanttDateAxisManualCommandHandler : ICommandHandler<SetGanttDateAxisManualCommand, ICommandContext>
{
    public void Execute(SetGanttDateAxisManualCommand command, ICommandContext commandContext)
    {
        // Steps run in array order, minimum before maximum. AsImmutableArray wraps the array
        // without copying it, and the GanttObject type argument is inferred from the composite.
        var process = ChangePageObjectProcess.Create(command.PageObjectKey,
            CompositeProcess.Create(ImmutableCollectionsMarshal.AsImmutableArray(new IProcess<GanttObject, GanttObject>[]
            {
                new SetGanttDateAxisMinProcess(command.MinValue),
                new SetGanttDateAxisMaxProcess(command.MaxValue)
            })));


        commandContext.Run(process);
    }
}
