/*
 * Deletes the given row dimensions from one data service. It mirrors the column deletion command
 * and differs only in passing DimensionDirection.Row to RemoveDimensionsProcess, which
 * ChangeDataServiceProcess then applies to the service named by the command's DataServiceKey.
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
    public sealed class DeleteRowsCommand
    {
        public DeleteRowsCommand(DataServiceKey dataServiceKey, ImmutableArray<DataDimensionKey> keys)
        {
            DataServiceKey = dataServiceKey;
            Keys = keys;
        }

        public DataServiceKey DataServiceKey { get; }

        public ImmutableArray<DataDimensionKey> Keys { get; }
    }

    [VisualizeProgress]
    [TrackMetric("b17fe347-2b72-4775-b53c-c275a05aae00")]
    public sealed class DeleteRowsCommandHandler : ICommandHandler<DeleteRowsCommand, ICommandContext>
    {
        public void Execute(DeleteRowsCommand command, ICommandContext ctx)
        {
            // Row is the only difference from the column handler, so a mix-up here silently
            // removes columns instead of rows.
            var removeRowsProcess = new RemoveDimensionsProcess(command.Keys, DimensionDirection.Row);
            var changeDataServiceProcess = new ChangeDataServiceProcess(command.DataServiceKey, removeRowsProcess);
            ctx.Run(changeDataServiceProcess);
        }
    }
}
