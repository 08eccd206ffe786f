/*
 * Handles setting italic on a static text target of an agenda object. The requested target is
 * resolved through AgendaChapterTargetingModule, and its ActiveAction decides the extra steps.
 * With Prune, the active font style is pruned before the italic change. With Set, the active font
 * style from GetActiveFontStyle is written to the Active chapter target afterwards. All steps run
 * on the agenda master as a single composite process.
 */
using Dratanor.Analytics;
using Dratanor.Library.Serializable.Typography;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Behavior.Processes.Agenda;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using Dratanor.WebApi.Models;

namespace Dratanor.Oak.Core.Commands.Agenda;

public sealed record SetAgendaObjectStaticItalicCommand(
	PageObjectKey ObjectKey,
	IStaticCustomizationTarget Target,
	FontStyle Value);

[AutoRegister(LifestyleType.Scoped)]
[VisualizeProgress]
[RequiredLicenseCapability(LicenseCapability.Edit)]
[TrackMetric("62285022-F871-455C-8E4F-EBCD5944DDE0")]
public sealed partial class SetAgendaObjectStaticItalicCommandHandler(IResultInspector resultInspector)
	: ICommandHandler<SetAgendaObjectStaticItalicCommand, ICommandContext>
{
	public void Execute(SetAgendaObjectStaticItalicCommand command, ICommandContext ctx)
	{
		AgendaChapterTargetingModule.TargetData targetData = AgendaChapterTargetingModule.GetTextTargetData(
			command.Target, command.ObjectKey, resultInspector);

		// Processes are added in a fixed order: an optional prune, then the italic change, then an
		// optional write to the active target.
		var processes = new List<IProcess<Project, Project>>();

		if (targetData.ActiveAction is AgendaChapterTargetActiveAction.Prune)
		{
			processes.Add(new ChangeAgendaMasterProcess(command.ObjectKey, new PruneActiveFontStyleProcess()));
		}

		processes.Add(new ChangeAgendaMasterProcess(
			command.ObjectKey, new SetStaticFontItalicProcess(command.Value, targetData.Target)));

		if (targetData.ActiveAction is AgendaChapterTargetActiveAction.Set)
		{
			var target = AgendaChapterTargetingModule.ToTextTarget(
				AgendaChapterCustomizationTarget.Active);
			// This step targets the Active chapter target rather than the resolved one, and uses
			// the value from GetActiveFontStyle instead of the command's value.
			processes.Add(new ChangeAgendaMasterProcess(
				command.ObjectKey, new SetStaticFontItalicProcess(GetActiveFontStyle(command.ObjectKey), target)));
		}

		// A single Run call executes the whole list as one composite process rather than as
		// separate runs.
		ctx.Run(CompositeProjectProcess.Create(processes));
	}
}
