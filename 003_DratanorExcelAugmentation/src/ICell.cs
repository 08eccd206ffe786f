namespace Dratanor.Excel.Augmentation
{
    /// <summary>
    /// One cell, counted from 0, and its neighbours at the ends of its data.
    /// </summary>
    public interface ICell : IFontRange, IInteriorRange, IHorizontalAlignmentRange
    {
        ICell ColumnEndCell { get; }
        int ColumnIndex { get; }
        IRange MergeArea { get; }
        string NumberFormat { get; }
        IRange Range { get; }
        ICell RowEndCell { get; }
        int RowIndex { get; }
        object Value { get; }
    }
}
