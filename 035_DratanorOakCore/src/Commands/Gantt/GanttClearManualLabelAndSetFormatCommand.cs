/*
 * Handles a Gantt date-format command by building one change for a single Gantt page object and
 * running it. The only process applied is SetGanttDateFormatProcess with the command's format and
 * customization target. The page object key from the command selects which Gantt object it acts
 * on.
 */
using Dratanor.Analytics;
using Dratanor.Data.Infrastructure;
using Dratanor.Data.Infrastructure.Primitives;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Behavior.Processes;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.PlotRendering;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using Dratanor.WebApi.Models;

namespace Dratanor.Oak.Core.Commands.Gantt;

public sealed record GanttClearManualLabelAndSetFormatCommand(DateTimeInvariantFormat DateFormat, IStaticCustomizationTarget Target, PageObjectKey PageObjectKey);

[AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<GanttClearManualLabelAndSetFormatCommand, ICommandContext>))]
[TrackMetric("{9C6D550D-AD2A-4682-A872-0F5BBF0611B5}")]
[VisualizeProgress]
[RequiredLicenseCapability(LicenseCapability.Edit)]
public sealed class GanttClearManualLabelAndSetFormatCommandHandler : ICommandHandler<GanttClearManualLabelAndSetFormatCommand, ICommandContext>
{
	public void Execute(GanttClearManualLabelAndSetFormatCommand command, ICommandContext commandContext)
	{
		// Create<GanttObject> ties the inner process to the GanttObject identified by the key, so
		// the format change runs against that object.
		ChangePageObjectProcess<GanttObject> process = ChangePageObjectProcess.Create<GanttObject>(command.PageObjectKey, new SetGanttDateFormatProcess(command.DateFormat, command.Target));
		commandContext.Run(process);
	}
}
