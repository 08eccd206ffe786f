using Dratanor.Data.DataServices;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.DataConnections;
using Dratanor.Oak.Core.Cloning;
using Dratanor.Oak.Core.Data;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.PageObjectProcesses;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using Dratanor.Oak.Core.Tables;
using System;

namespace Dratanor.Oak.Core.Commands
{
    /// <summary>
    /// Moves a page object's embedded data into a new workbook and rewires the object to read from
    /// it as one project process.
    /// </summary>
    public sealed class WritePageObjectDataToExcelCommandHandler :
        ICommandHandler<WritePageObjectDataToExcelCommand, ICommandContext>
    {
        private readonly IExcelWorkbookConnector _excelWriter;
        private readonly IUniqueCloner<IPageObject> _pageObjectUniqueCloner;
        private readonly IResultInspector _resultInspector;
        private readonly IUniqueKeyGenerator<StructureDimensionKey> _structureDimensionKeyGenerator;

        public WritePageObjectDataToExcelCommandHandler(
                IExcelWorkbookConnector excelWriter,
                IUniqueCloner<IPageObject> pageObjectUniqueCloner,
                IUniqueKeyGenerator<StructureDimensionKey> structureDimensionKeyGenerator,
                IResultInspector resultInspector)
        {
            _excelWriter = excelWriter ?? throw new ArgumentNullException(nameof(excelWriter));
            _pageObjectUniqueCloner = pageObjectUniqueCloner ?? throw new ArgumentNullException(nameof(pageObjectUniqueCloner));
            _structureDimensionKeyGenerator = structureDimensionKeyGenerator ?? throw new ArgumentNullException(nameof(structureDimensionKeyGenerator));
            _resultInspector = resultInspector ?? throw new ArgumentNullException(nameof(resultInspector));
        }

        public void Execute(WritePageObjectDataToExcelCommand command, ICommandContext ctx)
        {
            var pageObjectKey = command.PageObjectKey;

            // Nothing happens unless the result exists and its data is still embedded, so running
            // the command again on an object that is already connected does nothing.
            if (_resultInspector.FindPageObjectResult<IDataDrivenPageObjectResult>(pageObjectKey) is IDataDrivenPageObjectResult result)
                if (result.DataService is EmbeddedDataService embeddedDataService)
                {
                    var excelConnectionResult = _excelWriter.Connect(result.PageObject, embeddedDataService, command.FullName);
                    // The key map lets the process rewrite the object's structure dimension keys
                    // from the old embedded keys to the spreadsheet keys, keeping the original
                    // service for reference.
                    var setToExcelDataServiceProcess = new SetDataServiceToExcelDataServiceProcess(
                        _pageObjectUniqueCloner,
                        _structureDimensionKeyGenerator,
                        excelConnectionResult.ExcelDataService,
                        excelConnectionResult.Original,
                        excelConnectionResult.DataKeyMap
                    );

                    var visitProcess = new ChangePageObjectProcess<IDataDrivenPageObject>(command.PageObjectKey, setToExcelDataServiceProcess);

                    // The decorator registers the new Excel data service with the project
                    // alongside the page object change, so the object never refers to a service
                    // the project lacks.
                    var addNewDataServiceProcessDecorator = new AddNewDataServiceProjectProcessDecorator(excelConnectionResult.ExcelDataService, visitProcess);

                    ctx.Run(addNewDataServiceProcessDecorator);
                }
        }
    }
}
