/*
 * Carries the inputs for creating a table from an Excel range: the UI manager, the range address,
 * whether the data is embedded, and a table style. The shorter constructor falls back to the empty
 * table style instance, so callers that pick no style still get a non-null one.
 */
using System;
using Dratanor.Data.DataServices;
using Dratanor.Data.Primitives.Excel;
using Dratanor.Oak.Core.DocumentModel.Templating;

namespace Dratanor.Oak.Core.Behavior.Commands
{
    public sealed class CreateTableFromExcelAddressCommand
    {
        public CreateTableFromExcelAddressCommand(IUIManager uiManager, IExcelAddress excelAddress, DataServiceEmbedState embedState)
            : this(uiManager, excelAddress, embedState, DocumentModel.Templating.TableObjectStyles.EmptyTableObjectStyle.Instance)
        {
            // No Work To Be Done Here
        }

        /// <summary>
        /// A null uiManager, excelAddress or tableObjectStyle throws ArgumentNullException, while
        /// embedState is stored unchecked.
        /// </summary>
        public CreateTableFromExcelAddressCommand(IUIManager uiManager, IExcelAddress excelAddress, DataServiceEmbedState embedState, ITableObjectStyle tableObjectStyle)
        {
            UiManager = uiManager ?? throw new ArgumentNullException(nameof(uiManager));
            ExcelAddress = excelAddress ?? throw new ArgumentNullException(nameof(excelAddress));
            EmbedState = embedState;
            TableObjectStyle = tableObjectStyle ?? throw new ArgumentNullException(nameof(tableObjectStyle));
        }

        public DataServiceEmbedState EmbedState { get; }
        public IExcelAddress ExcelAddress { get; }
        public ITableObjectStyle TableObjectStyle { get; }
        public IUIManager UiManager { get; }
    }
}
