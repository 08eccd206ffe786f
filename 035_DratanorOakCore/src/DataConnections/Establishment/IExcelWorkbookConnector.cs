/*
 * Defines how a page object is connected to a workbook at a path, either by pushing data into it
 * or by replacing data from it.
 */
using Dratanor.Oak.Core.DocumentModel;

namespace Dratanor.Oak.Core.DataConnections.Establishment;

public interface IExcelWorkbookConnector
{
	Task<ExcelConnectionResult> PushConnectAsync(PageObjectKey pageObjectKey, string workbookPath);
	Task<ExcelConnectionResult> ReplaceConnectAsync(PageObjectKey pageObjectKey, string workbookPath);
}
