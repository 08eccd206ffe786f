/*
 * Sets or clears underline on a static text target of an agenda object by running one process on
 * its agenda master. The target is resolved through AgendaChapterTargetingModule, but only its
 * Target is used. Unlike the italic handler, ActiveAction adds no prune or active-target steps.
 */
using Dratanor.Analytics;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Behavior.Processes.Agenda;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using Dratanor.WebApi.Models;

namespace Dratanor.Oak.Core.Commands.Agenda;

public sealed record SetAgendaObjectStaticUnderlineCommand(
	PageObjectKey ObjectKey,
	IStaticCustomizationTarget Target,
	bool IsUnderline);

[AutoRegister(LifestyleType.Scoped)]
[VisualizeProgress]
[RequiredLicenseCapability(LicenseCapability.Edit)]
[TrackMetric("78DFB3C0-5998-4FED-8B2F-8529581EDBFA")]
public sealed class SetAgendaObjectStaticUnderlineCommandHandler(IResultInspector resultInspector)
	: ICommandHandler<SetAgendaObjectStaticUnderlineCommand, ICommandContext>
{
	public void Execute(SetAgendaObjectStaticUnderlineCommand command, ICommandContext ctx)
	{
		AgendaChapterTargetingModule.TargetData targetData = AgendaChapterTargetingModule.GetTextTargetData(
			command.Target, command.ObjectKey, resultInspector);

		// The command's boolean is passed through unchanged, so false clears underline on the
		// resolved target.
		ctx.Run(new ChangeAgendaMasterProcess(command.ObjectKey, new SetStaticFontUnderlineProcess(
			command.IsUnderline, targetData.Target)));
	}
}
