/*
 * Carries the workbook being closed and a settable Cancel flag that the before-close handler
 * copies back.
 */
namespace Dratanor.Excel
{
    public sealed class BeforeCloseEventArgs
    {
        public BeforeCloseEventArgs(IWorkbook workbook, bool cancel)
        {
            Workbook = workbook;
            Cancel = cancel;
        }

        public bool Cancel { set; get; }

        public IWorkbook Workbook { get; }
    }
}
