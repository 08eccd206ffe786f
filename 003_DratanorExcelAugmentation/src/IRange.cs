/*
 * Joins the font, interior and alignment views into one range type, and adds position, merging,
 * outline level, visibility and bulk value access through CellValueCollection.
 */
namespace Dratanor.Excel.Augmentation
{
    /// <summary>
    /// A block of cells, counted from 0, with its values and formats.
    /// </summary>
    public interface IRange : IFontRange, IInteriorRange, IHorizontalAlignmentRange
    {
        ICell ColumnEndCell { get; }
        int ColumnIndex { get; }
        IColumnCollection Columns { get; }
        int Count { get; }
        IEntireColumnCollection EntireColumns { get; }
        IEntireRowCollection EntireRows { get; }
        bool Hidden { get; set; }
        IRange MergeArea { get; }
        MergeState MergeState { get; }
        IName Name { get; }
        string NumberFormat { get; }
        int OutlineLevel { get; set; }
        ICell RowEndCell { get; }
        int RowIndex { get; }
        IRowCollection Rows { get; }
        CellValueCollection Values { get; }
        IWorksheet Worksheet { get; }
        void Activate();
        ICharacters Characters();
        ICharacters Characters(int start, int length);
        /// <summary>
        /// Takes the column index first and the row index second, so swapping the arguments
        /// addresses a different cell.
        /// </summary>
        ICell GetCell(int columnIndex, int rowIndex);
        void Select();
        /// <summary>
        /// Writes values in the same collection type that Values returns.
        /// </summary>
        void SetValues(CellValueCollection cellValueCollection);
    }
}
