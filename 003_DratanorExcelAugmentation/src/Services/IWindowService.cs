namespace Dratanor.Excel.Augmentation.Services
{
    /// <summary>
    /// Brings a workbook's window to the front.
    /// </summary>
    public interface IWindowService
    {
        bool TryActivate(IWorkbook workbook);
    }
}
