/*
 * Deletes the given column dimensions from one data service. The handler builds a
 * RemoveDimensionsProcess for the keys in the column direction, wraps it in a
 * ChangeDataServiceProcess aimed at the command's DataServiceKey, and passes that to the command
 * context to run.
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
    public sealed class DeleteColumnsCommand
    {
        /// <summary>
        /// Neither argument is checked here, so the handler receives exactly the key and key array
        /// given.
        /// </summary>
        public DeleteColumnsCommand(DataServiceKey dataServiceKey, ImmutableArray<DataDimensionKey> keys)
        {
            DataServiceKey = dataServiceKey;
            Keys = keys;
        }

        public DataServiceKey DataServiceKey { get; }

        public ImmutableArray<DataDimensionKey> Keys { get; }
    }

    [VisualizeProgress]
    [TrackMetric("dad094d0-6e14-42b5-aec5-4ca3449b678b")]
    public sealed class DeleteColumnsCommandHandler : ICommandHandler<DeleteColumnsCommand, ICommandContext>
    {
        public void Execute(DeleteColumnsCommand command, ICommandContext ctx)
        {
            // The inner process only says which columns to drop; the outer process supplies the
            // data service they are dropped from.
            var removeColumnsProcess = new RemoveDimensionsProcess(command.Keys, DimensionDirection.Column);
            var changeDataServiceProcess = new ChangeDataServiceProcess(command.DataServiceKey, removeColumnsProcess);
            ctx.Run(changeDataServiceProcess);
        }
    }
}
