/*
 * Handles DumpNativeStructureCommand by passing the request to the injected global UI manager,
 * which does the actual dump. The command carries no data, and the handler keeps no state of its
 * own.
 */
using Dratanor.Oak.Core.Behavior;

namespace Dratanor.Oak.Core.Commands;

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
