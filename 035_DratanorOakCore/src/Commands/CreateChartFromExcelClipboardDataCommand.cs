using System.IO;
using Dratanor.Data;
using Dratanor.Data.DataServices;
using Dratanor.Data.Exceptions;
using Dratanor.Data.Readers.Excel.Exceptions;
using Dratanor.Data.Reading.Excel;
using Dratanor.Foundation;
using Dratanor.Library.Serializable.Storage;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Cloning;
using Dratanor.Oak.Core.Data.Exceptions;
using Dratanor.Oak.Core.DataConnections;
using Dratanor.Oak.Core.DocumentManagers;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.DocumentModel.Templating;
using Dratanor.Oak.Core.Exceptions;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Services;
using Dratanor.WebApi.Models;

namespace Dratanor.Oak.Core.Commands;

using UnsavedFileException = Dratanor.Oak.Core.Exceptions.UnsavedFileException;
using WorkbookNotOpenException = Dratanor.Excel.WorkbookNotOpenException;

/// <summary>
/// Creates a chart of the plot type from the Excel data on the clipboard, at the position (an
/// empty position leaves it to the placement); the window's command container enables it.
/// </summary>
public sealed record CreateChartFromExcelClipboardDataCommand(PlotType PlotType, IPositionDefinition Position);

/// <summary>
/// The chart counterpart of the table made from the clipboard: the copied range becomes a data
/// service that keeps its link to the workbook ("Paste Chart with Excel data source"), and the
/// plot type's chart over it, in the project's multi-colour scheme, is placed as a chart is.
/// </summary>
[VisualizeProgress]
[RequiredLicenseCapability(LicenseCapability.EditData)]
[HasActivePage]
public sealed class CreateChartFromExcelClipboardDataCommandHandler(
    IExcelDataServiceFactory DataServiceFactory,
    IChartObjectTemplateFactory ChartObjectTemplateFactory,
    IDefaultColorSchemeResolver DefaultColorSchemeResolver,
    IResultInspector ResultInspector,
    IUniqueCloner<IPageObject> PageObjectUniqueCloner
) : IAsyncCommandHandler<CreateChartFromExcelClipboardDataCommand, ICommandContext>
{
    public async Task ExecuteAsync(CreateChartFromExcelClipboardDataCommand command, ICommandContext ctx)
    {
        try
        {
            var service = await DataServiceFactory.CreateAsync(DataServiceEmbedState.Keep, NumberFormatReading.Complete, ReadingInstruction.Default);

            // A null service places nothing and raises no error, as for the table.
            if (service == null)
            {
                return;
            }

            IPageObject chart = ChartObjectTemplateFactory
                .Create(command.PlotType, DefaultColorSchemeResolver.GetDefaultMultiColorScheme(ResultInspector.GetProject()), service)
                .GetUniqueClone(PageObjectUniqueCloner)
                .WithPosition(command.Position);

            await ctx.ExecuteAsync(new PlacePageObjectCommand(chart, new Maybe<IDataService>(service)));
        }
        // The reading failures the table from the clipboard shows the user, shown the same way.
        catch (UnsupportedTextDataFileException e)
        {
            throw UserViewableException.CreateFromException(e);
        }
        catch (DataLimitExceededException e)
        {
            throw UserViewableException.CreateFromException(e);
        }
        catch (FileNotFoundException e)
        {
            throw UserViewableException.CreateFromException(e);
        }
        catch (InvalidCharactersException e)
        {
            throw UserViewableException.CreateFromException(e);
        }
        catch (NamedRangeMissingException e)
        {
            throw UserViewableException.CreateFromException(e);
        }
        catch (ExcelSuspendedException e)
        {
            throw UserViewableException.CreateFromException(e);
        }
        catch (UnsavedFileException e)
        {
            throw UserViewableException.CreateFromException(e);
        }
        catch (WorkbookNotOpenException e)
        {
            throw UserViewableException.CreateFromException(e);
        }
    }
}
