/*
 * Action run asynchronously for a chosen open workbook item, with AfterClose receiving a flag for
 * whether the selection was cancelled.
 */
using System.Threading.Tasks;
using static Dratanor.Oak.UI.ViewModels.CreateExcelDataServiceVM;

namespace Dratanor.Oak.UI.ViewModels.DataConnections
{
    public interface ISelectOpenExcelWorkbookAction
    {
        void AfterClose(bool cancelled);
        Task ExecuteAsync(OpenWorkbookItem item);
    }
}
