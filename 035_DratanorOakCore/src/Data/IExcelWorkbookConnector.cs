/*
 * Connects a page object to the Excel workbook at a path, by push or by replace, each returning an
 * ExcelConnectionResult asynchronously.
 */
using Dratanor.Oak.Core.DocumentModel;
using System.Threading.Tasks;

namespace Dratanor.Oak.Core.Data;

public interface IExcelWorkbookConnector
{
    Task<ExcelConnectionResult> PushConnectAsync(PageObjectKey pageObjectKey, string workbookPath);

    Task<ExcelConnectionResult> ReplaceConnectAsync(PageObjectKey pageObjectKey, string workbookPath);
}
