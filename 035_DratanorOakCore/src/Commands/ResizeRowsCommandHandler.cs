/*
 * Mirrors the column resize for rows. It finds the table result for the page object, builds a
 * height-setting process from that result's data and the command's keys and size, and runs it as a
 * change on that TableObject.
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
[AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<ResizeRowsCommand, ICommandContext>), false, "CommandHandlers", null)]
public sealed class ResizeRowsCommandHandler : ICommandHandler<ResizeRowsCommand, ICommandContext>
{

	private readonly IResultInspector _resultInspector;

	public ResizeRowsCommandHandler(IResultInspector resultInspector)
	{
		_resultInspector = resultInspector ?? throw new ArgumentNullException(nameof(resultInspector));
	}

	public void Execute(ResizeRowsCommand command, ICommandContext ctx)
	{
		var pageObjectKey = command.PageObjectKey;
		// A null result, for example from a key that has no TableObjectResult, stops the command
		// before anything in the project changes.
		var result = _resultInspector.FindPageObjectResult<TableObjectResult>(pageObjectKey);
		if (result == null) {
			throw new InvalidOperationException("Could not find page object result");
		}

		var data = result.Data;
		var keys = command.Keys;
		var size = command.Size;
		var resizeColumn = new SetRowsHeightProcess(data, keys, size);
		// Scoping the change to the page object key keeps the height change to this one table.
		var changeProcess = new ChangePageObjectProcess<TableObject>(command.PageObjectKey, resizeColumn);
		ctx.Run(changeProcess);
	}
}
