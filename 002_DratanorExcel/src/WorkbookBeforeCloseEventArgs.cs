/*
 * Holds only a settable Cancel flag, whose initial value the constructor sets.
 */
namespace Dratanor.Excel
{
    public sealed class WorkbookBeforeCloseEventArgs
    {
        public WorkbookBeforeCloseEventArgs(bool cancel)
        {
            Cancel = cancel;
        }

        public bool Cancel { get; set; }
    }
}
