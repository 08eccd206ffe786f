/*
 * Sets the label text of one agenda chapter column and applies its text style in a single run. The
 * handler converts the chapter key to a page object key. It wraps a chapter-data change in a
 * page-object change for AgendaChapterObject. It also wraps a static text style change, aimed at
 * text within the chapter, inside an agenda master change. Both are run together as one composite
 * project process through the command context.
 */
using Dratanor.Analytics;
using Dratanor.Oak.Core.Agenda;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Behavior.Processes.Agenda;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.PageObjectProcesses;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using Dratanor.WebApi.Models;

namespace Dratanor.Oak.Core.Commands;

public sealed record SetAgendaLabelCommand(
	AgendaStructureChapterKey ChapterKey,
	AgendaStructureColumnTarget Target,
	TextContentSetOperation Value);

/// <summary>
/// Command handler for the <see cref="SetAgendaLabelCommand"/>
/// </summary>
[VisualizeProgress]
[RequiredLicenseCapability(LicenseCapability.Edit)]
[TrackMetric("{E8248879-EDA1-43A4-B1BC-0D533D81CED8}")]
[AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<SetAgendaLabelCommand, ICommandContext>), false, "CommandHandlers", null)]
public sealed class SetAgendaLabelCommandHandler : ICommandHandler<SetAgendaLabelCommand, ICommandContext>
{
	public void Execute(SetAgendaLabelCommand command, ICommandContext ctx)
	{
		var target = command.ChapterKey.ToPageObjectKey();
		// The column target chooses which chapter column the new value is written to.
		var agendaDataProcess = new SetAgendaChapterDataProcess(command.Value, command.Target);
		var tableCellProcess = ChangePageObjectProcess.Create<AgendaChapterObject>(target, agendaDataProcess);
		// The style mode comes from the same TextContentSetOperation that supplies the label, so
		// text and style stay consistent.
		var styleProcess = new SetStaticTextStyleProcess(
			TextWithinCustomizationTarget.Create(AgendaChapterCustomizationTarget.Chapter(command.ChapterKey)),
			command.Value.TextStyleSetMode);
		var agendaMaster = new ChangeAgendaMasterProcess(target, styleProcess);

		// Grouping both processes means the context gets one process to run instead of two
		// separate calls.
		var set = CompositeProjectProcess.Create([tableCellProcess, agendaMaster]);

		ctx.Run(set);
	}
}
