/*
 * Applies a column resize to a table page object. It looks up the current table result, builds a
 * width-setting process from that result's data, and wraps the process in a change scoped to the
 * page object.
 */
using System.Collections.Immutable;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.PageObjectProcesses;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using Dratanor.Oak.Core.Tables;
using Dratanor.WebApi.Models;

namespace Dratanor.Oak.Core.Commands;

[RequiredLicenseCapability(LicenseCapability.Manipulation)]
[AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<ResizeColumnsCommand, ICommandContext>), false, "CommandHandlers", null)]
public sealed class ResizeColumnsCommandHandler : ICommandHandler<ResizeColumnsCommand, ICommandContext>
{
	private readonly IResultInspector _resultInspector;

	public ResizeColumnsCommandHandler(IResultInspector resultInspector)
	{
		_resultInspector = resultInspector ?? throw new ArgumentNullException(nameof(resultInspector));
	}


	public void Execute(ResizeColumnsCommand command, ICommandContext ctx)
	{
		var pageObjectKey = command.PageObjectKey;
		// When no TableObjectResult exists for the key, the command throws before anything in the
		// project changes, because the width process cannot be built without the result's Data.
		var result = _resultInspector.FindPageObjectResult<TableObjectResult>(pageObjectKey) ?? throw new InvalidOperationException("Could not find page object result");
		var data = result.Data;
		var keys = command.Keys;
		var size = command.Size;
		var resizeColumn = new SetColumnsWidthProcess(data, keys, size);
		// The change targets the same key, so the width process is applied only to that
		// TableObject.
		var changeProcess = new ChangePageObjectProcess<TableObject>(command.PageObjectKey, resizeColumn);
		ctx.Run(changeProcess);
	}
}
