namespace Dratanor.Excel
{
    /// <summary>
    /// The windows a workbook is shown in.
    /// </summary>
    public interface IWindowCollection : Dratanor.Office.IOfficeCollection<IWindow>, System.IDisposable
    {
    }
}
