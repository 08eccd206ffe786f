/*
 * Handles a data segment change by wrapping the command's segment and modifier key in one history
 * command process and running it in the command context.
 */
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Behavior.Processes;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Processes;

namespace Dratanor.Oak.Core.Commands;

[VisualizeProgress]
public sealed class ChangeDataSegmentCommandHandler : ICommandHandler<ChangeDataSegmentCommand, ICommandContext>
{
	public void Execute(ChangeDataSegmentCommand command, ICommandContext ctx)
	{
		var process = new ChangeDataSegmentHistoryCommandProcess(
			command.Segment,
			command.ModifierKey
		);

		ctx.Run(process);
	}
}
