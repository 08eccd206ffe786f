namespace Dratanor.Excel.Augmentation
{
    /// <summary>
    /// What a defined name belongs to.
    /// </summary>
    public enum Scope
    {
        Workbook,
        Worksheet
    }
}
