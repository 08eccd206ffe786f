/*
 * Creates a table from a SQL import definition. The factory builds a data service, a table
 * template is made from it and uniquely cloned, and a PlacePageObjectCommand is awaited through
 * the context. Errors are rethrown as user-viewable exceptions.
 */
using Dratanor.Data.DataServices;
using Dratanor.Data.Primitives.SqlDatabase;
using Dratanor.Foundation;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Cloning;
using Dratanor.Oak.Core.DataConnections;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Services;
using Dratanor.WebApi.Models;

namespace Dratanor.Oak.Core.Commands;

public sealed record CreateTableFromSqlDataCommand(ISqlImportDefinition Definition);

[VisualizeProgress]
[RequiredLicenseCapability(LicenseCapability.EditData)]
[HasActivePage]
[AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<CreateTableFromSqlDataCommand, ICommandContext>), false, "CommandHandlers", null)]
public sealed record CreateTableFromSqlDataCommandHandler(ISqlDataServiceFactory DataServiceFactory, ITableObjectTemplateFactory TableObjectTemplateFactory, IUniqueCloner<IPageObject> PageObjectUniqueCloner) : IAsyncCommandHandler<CreateTableFromSqlDataCommand, ICommandContext>
{
    public async Task ExecuteAsync(CreateTableFromSqlDataCommand command, ICommandContext ctx)
    {
        try
        {
            var dataService = await DataServiceFactory.CreateAsync(command.Definition);

            var service = dataService is null ? Maybe<IDataService>.Empty : new Maybe<IDataService>(dataService);

            // A null service ends the command without placing anything or raising an error.
            if (dataService is not null)
            {
                var templatePageObject = TableObjectTemplateFactory.Create(dataService).GetUniqueClone(PageObjectUniqueCloner);

                await ctx.ExecuteAsync(new PlacePageObjectCommand(templatePageObject, service));
            }
        }
        catch (Oak.Core.Exceptions.UserViewableException ex)
        {
            // The more specific catch runs first, so a user-viewable error keeps its message but
            // gets a new id and the "Database Error" title, with the original as the inner
            // exception.
            throw new Oak.Core.Exceptions.UserViewableException(Guid.NewGuid(), ex.Message, "Database Error", false, ex);
        }
        catch (Exception ex)
        {
            // Any other failure, including one from the place command, is replaced by a fixed
            // message asking the user to check the connection string and query.
            throw new Oak.Core.Exceptions.UserViewableException(Guid.NewGuid(), "An unexpected error occurred while connecting to the database. Please check your connection string and query.", "SQL Connection Error", true, ex);
        }
    }
}
