/*
 * Moves a page object's embedded data into an Excel workbook and switches the object over to the
 * new Excel data service. Execute looks up the object's data-driven result and acts only when that
 * result's data service is embedded. It then runs the connector and applies one composite process
 * that repoints the page object and registers the new service. A page object with no such result,
 * or backed by any other kind of service, is left unchanged.
 */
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
using Dratanor.Library.Asynchronous;
using System;
using IExcelWorkbookConnector = Dratanor.Oak.Core.DataConnections.Establishment.IExcelWorkbookConnector;

namespace Dratanor.Oak.Core.Commands
{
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
            // All four dependencies are required; a null one throws ArgumentNullException when the
            // handler is built, not when a command first runs.
            _excelWriter = excelWriter ?? throw new ArgumentNullException(nameof(excelWriter));
            _pageObjectUniqueCloner = pageObjectUniqueCloner ?? throw new ArgumentNullException(nameof(pageObjectUniqueCloner));
            _structureDimensionKeyGenerator = structureDimensionKeyGenerator ?? throw new ArgumentNullException(nameof(structureDimensionKeyGenerator));
            _resultInspector = resultInspector ?? throw new ArgumentNullException(nameof(resultInspector));
        }

        public void Execute(WritePageObjectDataToExcelCommand command, ICommandContext ctx)
        {
            var pageObjectKey = command.PageObjectKey;

            // The type pattern also serves as a null check, because a missing result or a result
            // of another type fails the match and the method returns without doing anything.
            if (_resultInspector.FindPageObjectResult<IDataDrivenPageObjectResult>(pageObjectKey) is IDataDrivenPageObjectResult result)
                if (result.DataService is EmbeddedDataService)
                {
                    // The connector writes the page object's data into the workbook and reads it back as
                    // an Excel data service; the synchronous handler waits for it.
                    var excelConnectionResult = Async.RunTaskInBackground(() => _excelWriter.PushConnectAsync(pageObjectKey, command.FullName));
                    // The process takes the new Excel service, the original embedded service and
                    // the data key map from the connection result; the cloner and the key
                    // generator are passed through as they are.
                    var setToExcelDataServiceProcess = new SetDataServiceToExcelDataServiceProcess(
                        pageObjectKey,
                        _pageObjectUniqueCloner,
                        _structureDimensionKeyGenerator,
                        excelConnectionResult.ExcelDataService,
                        excelConnectionResult.Original,
                        excelConnectionResult.DataKeyMap
                    );

                    // The new Excel data service is added to the project alongside the page object
                    // change, so the object never refers to a service the project lacks.
                    ctx.Run(CompositeProcess.Create([setToExcelDataServiceProcess, new AddNewDataServiceProjectProcess(excelConnectionResult.ExcelDataService)]));
                }
        }
    }
}
