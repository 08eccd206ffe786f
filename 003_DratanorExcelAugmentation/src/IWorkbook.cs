/*
 * Declares what the add-in needs from an open workbook: its sheets and windows, its defined names,
 * its file location, and saving or closing it.
 */
namespace Dratanor.Excel.Augmentation
{
    /// <summary>
    /// An open workbook.
    /// </summary>
    public interface IWorkbook
    {
        IWorksheet ActiveSheet { get; }
        IApplication Application { get; }
        string FullName { get; }
        INameCollection Names { get; }
        string Path { get; }
        IWindowCollection Windows { get; }
        IWorksheetCollection Worksheets { get; }
        /// <summary>
        /// Defines a name that refers to a range on the given worksheet.
        /// </summary>
        IName AddNamedRange(NamedRangeDefinition namedRangeDefinition, IWorksheet worksheet, RangeDefinition refersTo);
        IWorksheet Add(string name);
        void Close(bool save);
        IWorksheet GetWorksheet(string worksheetName);
        void Save();
    }
}
