/*
 * Deletes data columns, identified by their dimension keys, from one data service. The handler
 * wraps a column-direction dimension deletion inside a change-data-service process aimed at the
 * command's service key and runs it on the context. Table structures and selections are not
 * touched here, only the service's data.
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
	public sealed class DeleteDataColumnsCommand
	{
		public DeleteDataColumnsCommand(DataServiceKey dataServiceKey, ImmutableArray<DataDimensionKey> keys)
		{
			DataServiceKey = dataServiceKey;
			Keys = keys;
		}

		public DataServiceKey DataServiceKey { get; }
		public ImmutableArray<DataDimensionKey> Keys { get; }
	}

	[Analytics.TrackMetric("dad094d0-6e14-42b5-aec5-4ca3449b678b"), VisualizeProgress]
	public sealed class DeleteDataColumnsCommandHandler : ICommandHandler<DeleteDataColumnsCommand, ICommandContext>
	{
		public void Execute(DeleteDataColumnsCommand command, ICommandContext ctx)
		{
			var process = new DeleteDataDimensionsProcess(command.Keys, DimensionDirection.Column);
			var changeProcess = new ChangeDataServiceProcess(command.DataServiceKey, process);
			ctx.Run(changeProcess);
		}
	}
}
