/*
 * Handles a command that applies a static border to a table object. It builds a border style from
 * the session's current static border color, thickness and style, and pairs it with the command's
 * border in a table border process for the command's target. That process then runs against the
 * table object through a page-object change process. The class attributes require exactly one
 * selected page object and a valid license.
 */
using System.Runtime.CompilerServices;
using Dratanor.Analytics;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Behavior.Processes;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Evaluators;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using Dratanor.Oak.Core.Services;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.StateMachine;
using Dratanor.WebApi.Models;

namespace Dratanor.Oak.Core.Commands;

[VisualizeProgress]
[TrackMetric("dbd682d0-3c9f-411f-907a-cc0f39f96d8b")]
[RequiredSelectedPageObjectQuantity(Quantifier.Equal, 1)]
[HasValidLicense]
[AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<SetStaticBorderCommand, ICommandContext>))]
public sealed class SetStaticBorderCommandHandler : ICommandHandler<SetStaticBorderCommand, ICommandContext>
{
	private readonly SessionControlStateService _sessionControlStateService;

	public SetStaticBorderCommandHandler(SessionControlStateService sessionControlStateService)
	{
		_sessionControlStateService = sessionControlStateService;
	}

	public void Execute(SetStaticBorderCommand command, ICommandContext ctx)
	{
		// The thickness is unwrapped with .Value, so the session must hold a thickness when this
		// command runs.
		var borderStyle = new BorderStyle(1, true,
			_sessionControlStateService.StaticBorderColor,
			_sessionControlStateService.StaticBorderThickness.Value,
			_sessionControlStateService.StaticBorderStyle);
		var borderAdaptor =
			new SetTableObjectStaticBorderProcess(new BorderValue(command.Border, borderStyle), command.Target);

		ctx.Run(new ChangePageObjectProcess<TableObject>(command.TableObjectKey, borderAdaptor));
	}
}
