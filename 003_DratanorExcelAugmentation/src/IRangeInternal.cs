namespace Dratanor.Excel.Augmentation
{
    /// <summary>
    /// What the cell, row and column wrappers read from the range they stand for.
    /// </summary>
    internal interface IRangeInternal : IRange
    {
        Dratanor.Excel.IRange CoreRange { get; }
        object Value { get; }
        IRangeInternal this[int index] { get; }
    }
}
