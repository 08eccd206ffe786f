namespace Dratanor.Excel
{
    /// <summary>
    /// The file format a workbook is saved in, as the host numbers them.
    /// </summary>
    public enum FileFormat
    {
    }
}
