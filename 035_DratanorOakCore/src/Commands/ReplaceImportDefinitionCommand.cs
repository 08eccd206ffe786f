using System.Threading;
using Dratanor.Analytics;
using Dratanor.Data.DataServices;
using Dratanor.Data.Primitives.Excel;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.DataServiceManagement;
using Dratanor.Oak.Core.Processes.DataServiceProcesses;
using Dratanor.Oak.Core.Processes.ProjectProcesses;

namespace Dratanor.Oak.Core.Commands
{
    /// <summary>
    /// A command to replace the import definition of a Excel data service.
    /// </summary>
    public sealed class ReplaceImportDefinitionCommand
    {
        /// <summary>
        /// Initializes a new instance of <see cref="ReplaceImportDefinitionCommand"/>.
        /// </summary>
        public ReplaceImportDefinitionCommand(DataServiceKey dataServiceKey, IExcelImportDefinition newDefinition)
        {
            // Neither argument is checked for null here.
            DataServiceKey = dataServiceKey;
            NewDefinition = newDefinition;
        }

        /// <summary>
        /// Gets the key for the <see cref="ExcelDataService"/> to have its import definition replaced.
        /// </summary>
        public DataServiceKey DataServiceKey { get; }

        /// <summary>
        /// Gets the new import definition used when replacing the one present on the given data service.
        /// </summary>
        public IExcelImportDefinition NewDefinition { get; }
    }

    /// <summary>
    /// Handles the command that replaces the import definition of a Excel data service.
    /// </summary>
    [VisualizeProgress]
    [TrackMetric("fda1d151-de1e-4da8-84dd-bed72f06e4fe")]
    [AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<ReplaceImportDefinitionCommand, ICommandContext>))]
    public sealed class ReplaceImportDefinitionCommandHandler : ICommandHandler<ReplaceImportDefinitionCommand, ICommandContext>
    {
        private readonly IDataRequestService _dataRequestService;

        public ReplaceImportDefinitionCommandHandler(IDataRequestService dataRequestService)
        {
            // The service is stored without a null check, so a missing registration fails only
            // when a command runs.
            _dataRequestService = dataRequestService;
        }

        /// <summary>
        /// The definition is changed first and the fetch started afterwards, so the request reads
        /// the new definition; reversing the order would fetch with the old one.
        /// </summary>
        public void Execute(ReplaceImportDefinitionCommand command, ICommandContext ctx)
        {
            // The process that replaces the import definition of the data service.
            var importDefinitionProcess = new ChangeExcelImportDefinitionProcess(command.NewDefinition);

            // Applies the import definition change to the data service with the given key.
            var changeDataServiceProcess = new ChangeDataServiceProcess<ExcelDataService>(command.DataServiceKey, importDefinitionProcess);

            // Runs the created process in the command execution context.
            ctx.Run(changeDataServiceProcess);

            // Requests the data using the updated data service with the new definition.
            // Not awaited so it does not hold up the command completion.
            _dataRequestService.FetchAsync(command.DataServiceKey, CancellationToken.None);
        }
    }
}
