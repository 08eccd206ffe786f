/*
 * Applies value axis settings by running ChangeValueAxisSettingsProcess on the context with the
 * command's settings.
 */
using Dratanor.Oak.Core.Behavior.Processes;

namespace Dratanor.Oak.Core.Behavior.HistoryCommands
{
	public sealed class ChangeValueAxisHistoryCommandHandler : IHistoryCommandHandler<ChangeValueAxisHistoryCommand>
	{
		public void Execute(ChangeValueAxisHistoryCommand command, IHistoryCommandContext ctx)
		{
			ctx.Run(new ChangeValueAxisSettingsProcess(command.ValueAxisSettings));
		}
	}
}
