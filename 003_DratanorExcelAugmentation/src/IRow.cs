namespace Dratanor.Excel.Augmentation
{
    /// <summary>
    /// One row of a range.
    /// </summary>
    public interface IRow
    {
        IRange Range { get; }
    }
}
