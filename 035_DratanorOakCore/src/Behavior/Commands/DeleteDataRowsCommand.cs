/*
 * Deletes data rows, identified by their dimension keys, from one data service. The handler nests
 * a row-direction dimension deletion inside a change-data-service process for the command's
 * service key and runs it on the context. Only the service's data changes; no table structure or
 * selection is updated by this handler.
 */
using Dratanor.Analytics;
using Dratanor.Data.DataServices;
using Dratanor.Data.Infrastructure;
using Dratanor.Oak.Core.Processes.DataServiceProcesses;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using Dratanor.Oak.Core.Tables;
using System.Collections.Immutable;

namespace Dratanor.Oak.Core.Behavior.Commands
{
	public sealed class DeleteDataRowsCommand
	{
		public DeleteDataRowsCommand(DataServiceKey dataServiceKey, ImmutableArray<DataDimensionKey> keys)
		{
			DataServiceKey = dataServiceKey;
			Keys = keys;
		}

		public DataServiceKey DataServiceKey { get; }
		public ImmutableArray<DataDimensionKey> Keys { get; }
	}

	[Analytics.TrackMetric("b17fe347-2b72-4775-b53c-c275a05aae00"), VisualizeProgress]
	public sealed class DeleteDataRowsCommandHandler : ICommandHandler<DeleteDataRowsCommand, ICommandContext>
	{
		public void Execute(DeleteDataRowsCommand command, ICommandContext ctx)
		{
			var process = new DeleteDataDimensionsProcess(command.Keys, DimensionDirection.Row);
			var changeProcess = new ChangeDataServiceProcess(command.DataServiceKey, process);
			ctx.Run(changeProcess);
		}
	}
}
