namespace Dratanor.Excel.Augmentation
{
    /// <summary>
    /// The horizontal alignment of cells, as the host numbers them.
    /// </summary>
    public enum HorizontalAlignment
    {
    }
}
