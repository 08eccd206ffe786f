namespace Dratanor.Excel.Augmentation
{
    /// <summary>
    /// The horizontal alignment of cells, as the host numbers them.
    /// </summary>
    public enum HorizontalAlignment
    {
        Justify = -4130,
        Left = -4131,
        Right = -4152,
    }
}
