using System.Threading;
using Dratanor.Analytics;
using Dratanor.Data.DataServices;
using Dratanor.Data.Primitives.Json;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.DataServiceManagement;
using Dratanor.Oak.Core.Processes.DataServiceProcesses;
using Dratanor.Oak.Core.Processes.ProjectProcesses;

namespace Dratanor.Oak.Core.Commands
{
    /// <summary>
    /// A command to replace the import definition of a JSON data service.
    /// </summary>
    /// <param name="DataServiceKey">The key for the <see cref="JsonDataService"/> to have its import definition replaced.</param>
    /// <param name="NewDefinition">The new import definition used when replacing the one present on the given data service.</param>
    public sealed record ReplaceJsonImportDefinitionCommand(DataServiceKey DataServiceKey, IJsonImportDefinition NewDefinition);

    /// <summary>
    /// Handles the command that replaces the import definition of a JSON data service.
    /// </summary>
    [VisualizeProgress]
    [TrackMetric("27301262-381A-4404-BDE8-2095667C6A41")]
    [AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<ReplaceJsonImportDefinitionCommand, ICommandContext>))]
    public sealed class ReplaceJsonImportDefinitionCommandHandler : ICommandHandler<ReplaceJsonImportDefinitionCommand, ICommandContext>
    {
        /// <summary>
        /// Shared by every command this scoped handler runs.
        /// </summary>
        private readonly IDataRequestService _dataRequestService;

        public ReplaceJsonImportDefinitionCommandHandler(IDataRequestService dataRequestService)
        {
            _dataRequestService = dataRequestService;
        }

        /// <summary>
        /// The definition change must run before the fetch so that the refetch uses the new JSON
        /// definition.
        /// </summary>
        public void Execute(ReplaceJsonImportDefinitionCommand command, ICommandContext ctx)
        {
            // The process that replaces the import definition of the data service.
            var importDefinitionProcess = new ChangeJsonImportDefinitionProcess(command.NewDefinition);

            // Applies the import definition change to the data service with the given key.
            var changeDataServiceProcess = new ChangeDataServiceProcess<JsonDataService>(command.DataServiceKey, importDefinitionProcess);

            // Runs the created process in the command execution context.
            ctx.Run(changeDataServiceProcess);

            // Requests the data using the updated data service with the new definition.
            // Not awaited so it does not hold up the command completion.
            _dataRequestService.FetchAsync(command.DataServiceKey, CancellationToken.None);
        }
    }
}
