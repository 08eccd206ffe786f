namespace Dratanor.Excel.Augmentation
{
    /// <summary>
    /// A whole sheet row: whether it is hidden and its outline level.
    /// </summary>
    public interface IEntireRow
    {
        IRange Range { get; }
        bool Hidden { get; set; }
        int OutlineLevel { get; set; }
    }
}
