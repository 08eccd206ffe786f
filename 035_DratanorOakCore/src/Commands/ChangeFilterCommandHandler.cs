/*
 * Applies a new filter by running a single filter change process, built from the command's filter,
 * in the command context.
 */
using Dratanor.Analytics;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Behavior.Processes;

namespace Dratanor.Oak.Core.Commands;

[TrackMetric("6f2af21b-1acf-46d2-acc9-7db578d224dd")]
[VisualizeProgress]
public sealed class ChangeFilterCommandHandler : ICommandHandler<ChangeFilterCommand, ICommandContext>
{
	public void Execute(ChangeFilterCommand command, ICommandContext ctx)
	{
		var process = new ChangeFilterProcess(command.NewFilter);

		ctx.Run(process);
	}
}
