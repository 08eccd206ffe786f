/*
 * Creates a chart page object from a SQL import. It builds a data service from the definition and
 * makes a chart of the requested plot type with the project's default multi-color scheme and the
 * legend on the right of the page. The chart is cloned through the unique cloner and placed with a
 * PlacePageObjectCommand carrying the data service.
 */
using Dratanor.Data.DataServices;
using Dratanor.Foundation;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Cloning;
using Dratanor.Oak.Core.DataConnections;
using Dratanor.Oak.Core.DocumentManagers;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Exceptions;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.Services;
using Dratanor.Oak.Core.Theming;
using Dratanor.WebApi.Models;
using System;
using System.Threading.Tasks;

namespace Dratanor.Oak.Core.Commands;

[VisualizeProgress]
[RequiredLicenseCapability(LicenseCapability.EditData)]
[HasActivePage]
[AutoRegister(
    LifestyleType.Scoped,
    typeof(ICommandHandlerBase<CreateChartFromSqlDataCommand, ICommandContext>))]
public sealed record CreateChartFromSqlDataCommandHandler(
    ISqlDataServiceFactory DataServiceFactory,
    IUniqueCloner<IPageObject> PageObjectUniqueCloner,
    IDefaultColorSchemeResolver DefaultColorSchemeResolver,
    ISession Session,
    IChartObjectTemplateFactory ChartObjectTemplateFactory) : IAsyncCommandHandler<CreateChartFromSqlDataCommand, ICommandContext>
{
    public async Task ExecuteAsync(CreateChartFromSqlDataCommand command,
        ICommandContext ctx)
    {
        try
        {
            var dataService = await DataServiceFactory.CreateAsync(command.Definition);
            var defaultColorScheme = DefaultColorSchemeResolver.GetDefaultMultiColorScheme(Session.Project);

            // When the factory returns null, nothing is placed and no error is raised.
            if (dataService != null)
            {
                var pageObject = ChartObjectTemplateFactory
                    .Create(command.PlotType, defaultColorScheme, dataService, null, ChartLegendPosition.OnPageRight)
                    .GetUniqueClone(PageObjectUniqueCloner);

                var maybeDataService = new Maybe<IDataService>(dataService);
                await ctx.ExecuteAsync(new PlacePageObjectCommand(pageObject, maybeDataService));
            }
        }
        catch (UserViewableException ex)
        {
            // A user-viewable error is rethrown as a new one with the same message under a
            // database-error title, passing the original exception along.
            throw new UserViewableException(Guid.NewGuid(), ex.Message,
                "Database Error", false, ex, false, false);
        }
        catch (Exception ex)
        {
            // Any other failure becomes a user-viewable connection error with a fixed message,
            // again passing the original exception along.
            throw new UserViewableException(Guid.NewGuid(), "An unexpected error occurred while connecting to the database. Please check your connection string and query.",
                "SQL Connection Error", true, ex, false, false);
        }
    }
}
