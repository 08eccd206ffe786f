namespace Dratanor.Excel.Augmentation
{
    /// <summary>
    /// One column of a range.
    /// </summary>
    public interface IColumn
    {
        IRange Range { get; }
    }
}
