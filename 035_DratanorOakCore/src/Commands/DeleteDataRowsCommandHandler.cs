/*
 * Deletes data rows from one data service. It wraps a row-direction DeleteDataDimensionsProcess in
 * a ChangeDataServiceProcess aimed at the command's data service key, then runs it through the
 * command context.
 */
using System.Collections.Immutable;
using Dratanor.Analytics;
using Dratanor.Data.Infrastructure;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Behavior.Processes;
using Dratanor.Oak.Core.CalcEngine;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.DataServiceProcesses;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using Dratanor.Oak.Core.Processes.StructureProcesses;
using Dratanor.Oak.Core.Tables;
using Dratanor.WebApi.Models;

namespace Dratanor.Oak.Core.Commands;

[VisualizeProgress]
[TrackMetric("b17fe347-2b72-4775-b53c-c275a05aae00")]
[RequiredLicenseCapability(LicenseCapability.EditData)]
[AutoRegister(
	LifestyleType.Scoped, typeof(ICommandHandlerBase<DeleteDataRowsCommand, ICommandContext>)
)]
public sealed class DeleteDataRowsCommandHandler(IDataBroker dataBroker) :
	ICommandHandler<DeleteDataRowsCommand, ICommandContext>
{
	public void Execute(DeleteDataRowsCommand command, ICommandContext ctx)
	{
		// The command's keys are used directly as data row keys. They are not checked against any
		// table structure first, unlike the structure-based delete in
		// DeleteDimensionsCommandHandler.
		var deleteRowsProcess = new DeleteDataDimensionsProcess(
			command.Keys, DimensionDirection.Row
		);
		
		// Wrapping ties the delete to one data service, since the inner process is built from keys
		// and direction only.
		var changeDataServiceProcess = new ChangeDataServiceProcess(
			command.DataServiceKey, deleteRowsProcess
		);
		
		// The whole change is handed to the context as a single process.
		ctx.Run(changeDataServiceProcess);
	}
}
