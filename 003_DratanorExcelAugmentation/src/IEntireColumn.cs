namespace Dratanor.Excel.Augmentation
{
    /// <summary>
    /// A whole sheet column: whether it is hidden and its outline level.
    /// </summary>
    public interface IEntireColumn
    {
        IRange Range { get; }
        bool Hidden { get; set; }
        int OutlineLevel { get; set; }
    }
}
