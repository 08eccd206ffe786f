using System;
using System.Threading;
using Dratanor.Analytics;
using Dratanor.Data.DataServices;
using Dratanor.Data.Primitives.SqlDatabase;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.DataServiceManagement;
using Dratanor.Oak.Core.Exceptions;
using Dratanor.Oak.Core.Processes.DataServiceProcesses;
using Dratanor.Oak.Core.Processes.ProjectProcesses;

namespace Dratanor.Oak.Core.Commands
{
    /// <summary>
    /// A command to replace the import definition of a SQL data service.
    /// </summary>
    public sealed class ReplaceSqlImportDefinitionCommand
    {
        /// <summary>
        /// Initializes a new instance of <see cref="ReplaceSqlImportDefinitionCommand"/>.
        /// </summary>
        public ReplaceSqlImportDefinitionCommand(DataServiceKey dataServiceKey, ISqlImportDefinition newDefinition)
        {
            DataServiceKey = dataServiceKey;
            NewDefinition = newDefinition;
        }

        /// <summary>
        /// Gets the key for the <see cref="SqlDataService"/> to have its import definition replaced.
        /// </summary>
        public DataServiceKey DataServiceKey { get; }

        /// <summary>
        /// Gets the new import definition used when replacing the one present on the given data service.
        /// </summary>
        public ISqlImportDefinition NewDefinition { get; }
    }

    /// <summary>
    /// Handles the command that replaces the import definition of a SQL data service.
    /// </summary>
    [AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<ReplaceSqlImportDefinitionCommand, ICommandContext>))]
    public sealed class ReplaceSqlImportDefinitionCommandHandler : ICommandHandler<ReplaceSqlImportDefinitionCommand, ICommandContext>
    {
        private readonly IDataRequestService _dataRequestService;

        public ReplaceSqlImportDefinitionCommandHandler(IDataRequestService dataRequestService)
        {
            _dataRequestService = dataRequestService;
        }

        /// <summary>
        /// Every failure is rethrown as a user-viewable error, each with a new id, so callers never
        /// see the raw exception type.
        /// </summary>
        public void Execute(ReplaceSqlImportDefinitionCommand command, ICommandContext ctx)
        {
            // Only exceptions thrown synchronously are caught; the fetch is not awaited, so errors
            // it raises later escape these handlers.
            try
            {
                // The process that replaces the import definition of the data service.
                var importDefinitionProcess = new ChangeSqlImportDefinitionProcess(command.NewDefinition);

                // Applies the import definition change to the data service with the given key.
                var changeDataServiceProcess = new ChangeDataServiceProcess<SqlDataService>(command.DataServiceKey, importDefinitionProcess);

                // Runs the created process in the command execution context.
                ctx.Run(changeDataServiceProcess);

                // Requests the data using the updated data service with the new definition.
                // Not awaited so it does not hold up the command completion.
                _dataRequestService.FetchAsync(command.DataServiceKey, CancellationToken.None);
            }
            catch (TimeoutException ex)
            {
                // A timeout keeps its own message, shown under a connection timeout title.
                throw new UserViewableException(Guid.NewGuid(), ex.Message, "Database Connection Timeout", false, ex, false, false);
            }
            catch (InvalidOperationException ex)
            {
                // Invalid operation errors keep their message as an import error. This clause must
                // stay before the general catch, or it would never be reached.
                throw new UserViewableException(Guid.NewGuid(), ex.Message, "SQL Data Import Error", false, ex, false, false);
            }
            catch (Exception ex)
            {
                // Any other exception gets a fixed message instead of its own, and is the only
                // case passing true for the fourth argument.
                throw new UserViewableException(Guid.NewGuid(), "An unexpected error occurred while connecting to the database. Please check your connection string and query.", "SQL Connection Error", true, ex, false, false);
            }
        }
    }
}
