namespace Dratanor.Excel.Augmentation
{
    /// <summary>
    /// A defined name, its range and whether it belongs to the workbook or one sheet.
    /// </summary>
    public interface IName
    {
        string Name { get; }
        IRange RefersToRange { get; }
        Scope Scope { get; }
    }
}
