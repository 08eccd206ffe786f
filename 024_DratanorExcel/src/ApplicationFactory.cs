/*
 * Public entry point wrapping a running Excel COM application; must be called on the dispatcher
 * thread.
 */
using Dratanor.Office;

namespace Dratanor.Excel
{
    public static class ApplicationFactory
    {
        public static IApplication CreateFromExcelInstance(Microsoft.Office.Interop.Excel.Application com_application)
        {
            return new Application(com_application);
        }
    }
}
