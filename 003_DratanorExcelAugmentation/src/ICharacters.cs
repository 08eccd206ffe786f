namespace Dratanor.Excel.Augmentation
{
    /// <summary>
    /// A run of characters in a cell and its font.
    /// </summary>
    public interface ICharacters
    {
        int Count { get; }
        IFont Font { get; }
    }
}
