namespace Dratanor.Excel
{
    /// <summary>
    /// What a defined name belongs to: a workbook or a worksheet.
    /// </summary>
    public interface INameParent : System.IDisposable
    {
    }
}
