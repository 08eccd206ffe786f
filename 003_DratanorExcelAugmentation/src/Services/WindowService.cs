using System.Linq;
using Dratanor.ManagedWin32;

namespace Dratanor.Excel.Augmentation.Services
{
    /// <summary>
    /// Activates the first visible window of the workbook; a workbook shown in no window cannot be
    /// brought to the front.
    /// </summary>
    public sealed class WindowService : IWindowService
    {
        public bool TryActivate(IWorkbook workbook)
        {
            var window = workbook.Windows.FirstOrDefault(x => x.IsVisible);
            return window != null && Win32.ActivateWindow(window.Handle);
        }
    }
}
