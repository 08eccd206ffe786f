/*
 * Asks the global UI manager to dump its native structure; the command carries no data, and the
 * handler holds no state besides the manager.
 */
using Dratanor.Analytics;

namespace Dratanor.Oak.Core.Behavior.Commands
{
	public class DumpNativeStructureCommand
	{
	}

	[VisualizeProgress]
	public class DumpNativeStructureCommandHandler : ICommandHandler<DumpNativeStructureCommand, ICommandContext>
	{
		private readonly IGlobalUIManager _globalUIManager;

		public DumpNativeStructureCommandHandler(IGlobalUIManager globalUIManager)
		{
			_globalUIManager = globalUIManager;
		}

		public void Execute(DumpNativeStructureCommand command, ICommandContext ctx)
		{
			_globalUIManager.DumpNativeStructure();
		}
	}
}
