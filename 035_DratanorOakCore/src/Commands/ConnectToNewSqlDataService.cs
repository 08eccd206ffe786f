/*
 * Connects a page object to a new SQL data service built from an import definition. The connector
 * supplies the new service, the original service and a data key map, and the handler then runs the
 * same clone-then-add composite as the Excel path. Every failure leaves as a
 * UserViewableException: errors that are already user-viewable keep their message, and all others
 * are replaced by a generic one.
 */
using Dratanor.Data.Primitives.SqlDatabase;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Cloning;
using Dratanor.Oak.Core.Data;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Exceptions;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.PageObjectProcesses;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using Dratanor.Oak.Core.Tables;

namespace Dratanor.Oak.Core.Commands;

public sealed record ConnectToNewSqlDataServiceCommand(PageObjectKey PageObjectKey, SqlImportDefinition definition);

[AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<ConnectToNewSqlDataServiceCommand, ICommandContext>), false,
    "CommandHandlers", null)]
[VisualizeProgress]
public sealed class ConnectToNewSqlDataServiceCommandHandler(
    IUniqueCloner<IPageObject> pageObjectUniqueCloner,
    IUniqueKeyGenerator<StructureDimensionKey> structureDimensionKeyGenerator,
    ISqlConnector sqlConnector)
    : IAsyncCommandHandler<ConnectToNewSqlDataServiceCommand, ICommandContext>
{
    public async Task ExecuteAsync(ConnectToNewSqlDataServiceCommand command, ICommandContext ctx)
    {
        try
        {
            var result = await sqlConnector.ReplaceConnectAsync(command.PageObjectKey, command.definition);

            // A null result means the connector returned no replacement, so nothing is cloned or
            // added and the command ends without error.
            if (result is null)
            {
                return;
            }

            var cloneProcess = new ClonePageObjectsWithNewDataServiceProcess(command.PageObjectKey,
                pageObjectUniqueCloner, structureDimensionKeyGenerator, result.SqlDataService, result.Original,
                result.DataKeyMap, true);

            var addNewProcess = new AddNewDataServiceProjectProcess(result.SqlDataService);

            var composite = CompositeProcess.Create([cloneProcess, addNewProcess]);

            ctx.Run(composite);
        }
        catch (UserViewableException ex)
        {
            // Rewraps the error with a fresh Guid and a database title while keeping the inner
            // message. The general catch below does not intercept this throw, because sibling
            // catch clauses never see each other's exceptions.
            throw new UserViewableException(
                Guid.NewGuid(),
                ex.Message,
                "Database Error",
                false,
                ex);
        }
        catch (Exception ex)
        {
            // Any other exception, including one raised by ctx.Run, gets a generic connection
            // message, and the original exception is kept as the inner exception.
            throw new UserViewableException(
                Guid.NewGuid(),
                "An unexpected error occurred while connecting to the database. Please check your connection string and query.",
                "SQL Connection Error",
                true,
                ex);
        }
    }
}
