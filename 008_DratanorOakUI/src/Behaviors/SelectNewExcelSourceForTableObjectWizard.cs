/*
 * Finishes an Excel source selection by creating a new Excel data service and switching one
 * existing page object over to it. The page object key is fixed at construction. Finish builds the
 * service, bakes a SwapDataServiceCommand in the container it receives, and executes it at once
 * instead of returning it.
 */
using Dratanor.Data.Excel.Services;
using Dratanor.Data.Reading.Excel;
using Dratanor.Library.Serializable.Storage;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Behavior.HistoryCommands;
using Dratanor.Oak.Core.DocumentManagers;
using Dratanor.Oak.Core.DocumentModel;

namespace Dratanor.Oak.UI.Behaviors;

public class SelectNewExcelSourceForTableObjectWizard : SelectExcelSourceWizard
{
    private readonly PageObjectKey _pageObjectKey;

    public SelectNewExcelSourceForTableObjectWizard(
        PageObjectKey pageObjectKey,
        IStatefulCommandHandlerContainer commands,
        IExcelService excelService,
        IDataImporterManager dataImporterManager,
        IFileService fileService
    )
        : base(
            commands,
            excelService,
            dataImporterManager,
            fileService
        )
    {
        _pageObjectKey = pageObjectKey;
    }

    protected override void Finish(IStatefulCommandHandlerContainer commands)
    {
        // The method group is passed as the number-format reader that CreateExcelDataService uses
        // when it builds the service.
        var numberFormatMethod = NumberFormatReading.ReadNumberFormatFromFile;
        var excelDataService = CreateExcelDataService(numberFormatMethod);

        // The key of the service just created is used, so the page object is switched to the new
        // source rather than to one already tracked.
        SwapDataServiceCommand command = new(_pageObjectKey, excelDataService.Key);
        var bakedCommand = commands.Bake(command);
        bakedCommand.Execute();
    }
}
