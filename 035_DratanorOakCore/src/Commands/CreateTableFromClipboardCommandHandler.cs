/*
 * Builds a table page object from clipboard data read through an Excel data service and places it
 * on the active page. ExecuteAsync turns configuration flags into a ReadingInstruction with
 * GetReadingInstruction. It then asks GetDataService for a service, plus structure properties when
 * dimension-size estimation is on, clones a table template for that service, optionally resizes
 * it, and runs a PlacePageObjectCommand through the context. A null service ends the command
 * silently. The eight caught failure types are rethrown as UserViewableException, and any other
 * exception propagates unchanged.
 */
using System.IO;
using System.Diagnostics.CodeAnalysis;

using Dratanor.Analytics;
using Dratanor.Data;
using Dratanor.Data.DataServices;
using Dratanor.Data.Exceptions;
using Dratanor.Data.Readers.Excel.Exceptions;
using Dratanor.Data.Reading.Excel;
using Dratanor.Foundation;
using Dratanor.Library.Serializable.Storage;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Cloning;
using Dratanor.Oak.Core.Configuration;
using Dratanor.Oak.Core.Data.Exceptions;
using Dratanor.Oak.Core.DataConnections;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Exceptions;
using Dratanor.Oak.Core.Services;
using Dratanor.WebApi.Models;

namespace Dratanor.Oak.Core.Commands;

using IConfiguration = Dratanor.Oak.Core.Configuration.IConfiguration;
using UnsavedFileException = Dratanor.Oak.Core.Exceptions.UnsavedFileException;
using WorkbookNotOpenException = Dratanor.Excel.WorkbookNotOpenException;

[VisualizeProgress]
[RequiredLicenseCapability(LicenseCapability.EditData)]
[TrackMetric("0d873369-beb3-4f5f-817e-3e1b31c4f6d9")]
[HasActivePage]
[SuppressMessage("ReSharper", "InconsistentNaming")]
[AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<CreateTableFromClipboardCommand, ICommandContext>), false, "CommandHandlers", null)]
public sealed class CreateTableFromClipboardCommandHandler : IAsyncCommandHandler<CreateTableFromClipboardCommand, ICommandContext>
{
    private readonly IExcelDataServiceFactory _dataServiceFactory;
    private readonly IUniqueCloner<IPageObject> _pageObjectUniqueCloner;

    private readonly ITableObjectTemplateFactory _tableObjectTemplateFactory;


    private readonly IConfiguration _configuration;

    public CreateTableFromClipboardCommandHandler(IExcelDataServiceFactory DataServiceFactory, IUniqueCloner<IPageObject> PageObjectUniqueCloner, ITableObjectTemplateFactory TableObjectTemplateFactory, IConfiguration Configuration)
    {
        _dataServiceFactory = DataServiceFactory;
        _pageObjectUniqueCloner = PageObjectUniqueCloner;
        _tableObjectTemplateFactory = TableObjectTemplateFactory;
        _configuration = Configuration;
    }

    /// <summary>
    /// Chooses between two factory calls. With estimation on, CreateWithStructureAsync also yields
    /// the structure properties that the later resize needs; otherwise CreateAsync is used and
    /// StructureProperties.Empty fills the slot. Either way the service may be null.
    /// </summary>
    private async Task<(IDataService? Service, StructureProperties Properties)> GetDataService(bool estimateDimensionSize, DataServiceEmbedState dataServiceEmbedState, ReadingInstruction readingInstruction)
    {
        if (estimateDimensionSize)
        {
            var result = await _dataServiceFactory.CreateWithStructureAsync(dataServiceEmbedState, NumberFormatReading.Complete, readingInstruction);

            return (result.DataService, result.StructureProperties);
        }

        var service = await _dataServiceFactory.CreateAsync(dataServiceEmbedState, NumberFormatReading.Complete, readingInstruction);

        return (service, StructureProperties.Empty);
    }

    /// <summary>
    /// The formula setting is applied first and holds whatever the style flags turn out to be. When
    /// importStyles is false no style flags are added. Example: importStyles true and
    /// advancedImports false give text All plus interior Background|Borders.
    /// </summary>
    private static ReadingInstruction GetReadingInstruction(bool importStyles, bool advancedImports, bool readFormulas)
    {
        var readingInstruction = ReadingInstruction.Default.WithReadFormulas(readFormulas);

        if (!importStyles)
        {
            return readingInstruction;
        }

        // Alignment is read with the text flags (All holds it).
        var textStyleReadFlag = TextStyleReadFlag.All;
        var interiorStyleReadFlag = InteriorStyleReadFlag.Background | InteriorStyleReadFlag.Borders;

        if (advancedImports)
        {
            // Advanced imports read the whole interior (patterns and their colours too), on top of
            // background and borders.
            interiorStyleReadFlag |= InteriorStyleReadFlag.All;
        }

        // Both style flags are layered onto the instruction that already carries the formula
        // setting.
        return readingInstruction.WithTextStyleReadFlag(textStyleReadFlag).WithInteriorStyleReadFlag(interiorStyleReadFlag);
    }

    public async Task ExecuteAsync(CreateTableFromClipboardCommand command, ICommandContext ctx)
    {
        try
        {
            // The command can force style import even when the paste setting is off; either one is
            // enough.
            var importStyles = command.ImportStyles || _configuration.IsEnabled("ImportStylesFromExcelOnPaste");
            var advancedImports = _configuration.IsEnabled("AdvancedStyleImports");
            var estimateDimensionSize = _configuration.IsEnabled("EstimateDimensionSizeOnImport");

            // Formulas are read only when both the formula bar and the copy-formulas settings are
            // enabled.
            var readFormulas = _configuration.IsEnabled("FormulaBar") && _configuration.IsEnabled("CopyFormulasFromExcel");
            var readingInstruction = GetReadingInstruction(importStyles, advancedImports, readFormulas);

            var (service, properties) = await GetDataService(estimateDimensionSize, command.DataServiceEmbedState, readingInstruction);

            // With no service there is nothing to place, so the command returns without placing
            // anything or raising an error.
            if (service == null)
            {
                return;
            }

            // The template from the factory goes through the unique cloner before any resize or
            // placement.
            var templatePageObject = _tableObjectTemplateFactory.Create(service).GetUniqueClone(_pageObjectUniqueCloner);

            if (estimateDimensionSize)
            {
                // This uses the properties from CreateWithStructureAsync and runs only under the
                // same flag that produced them, so StructureProperties.Empty never reaches it.
                templatePageObject = Modules.DimensionSizeModule.ResizeDimensions(templatePageObject, service.Data, properties);
            }

            // The service travels with the template as a non-empty Maybe, because null was ruled
            // out above.
            var placePageObjectCommand = new PlacePageObjectCommand(templatePageObject, new Maybe<IDataService>(service));

            ctx.Execute(placePageObjectCommand);
        }
        catch (UnsupportedTextDataFileException e)
        {
            // Each known failure here and below is rethrown through
            // UserViewableException.CreateFromException, built from the caught exception.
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
