/*
 * Sets the font family on a static customization target of an agenda object. The command's target
 * goes straight into SetStaticFontFamilyProcess without being resolved through
 * AgendaChapterTargetingModule, so the handler has no constructor dependencies. Only a single
 * process runs on the agenda master.
 */
using Dratanor.Analytics;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Behavior.Processes.Agenda;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using Dratanor.WebApi.Models;

namespace Dratanor.Oak.Core.Commands.Agenda;

public sealed record SetAgendaStaticFontFamilyCommand(
	PageObjectKey ObjectKey,
	IStaticCustomizationTarget Target,
	FontFamilyKey FontKey);

[AutoRegister(LifestyleType.Scoped)]
[VisualizeProgress]
[RequiredLicenseCapability(LicenseCapability.Edit)]
[TrackMetric("{67ECE073-1183-4374-8B2B-C26CFEBAA856}")]
public class SetAgendaStaticFontFamilyCommandHandler : ICommandHandler<SetAgendaStaticFontFamilyCommand, ICommandContext>
{
	public void Execute(SetAgendaStaticFontFamilyCommand command, ICommandContext ctx)
	{
		ctx.Run(new ChangeAgendaMasterProcess(
			command.ObjectKey, new SetStaticFontFamilyProcess(command.FontKey, command.Target)));
	}
}
