/*
 * Handles an ungroup request with one change process on the addressed page object. That process
 * wraps an ungroup process built from the requested modifier keys.
 */
using System.Collections.Immutable;
using Dratanor.Analytics;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Processes.PageObjectProcesses;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using Dratanor.WebApi.Models;

namespace Dratanor.Oak.Core.Commands;

[VisualizeProgress]
[TrackMetric("b4818b7a-69d8-434d-bab7-864a4463d6fb")]
[AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<UngroupModifiersCommand, ICommandContext>), false, "CommandHandlers")]
public sealed class UngroupModifiersCommandHandler : ICommandHandler<UngroupModifiersCommand, ICommandContext>
{
	public void Execute(UngroupModifiersCommand command, ICommandContext ctx)
	{
		ctx.Run(new ChangePageObjectProcess<IModifiablePageObject>(
			command.PageObjectKey,
			new UngroupModifiersProcess(command.ModifierKeys.ToImmutableHashSet())));
	}
}
