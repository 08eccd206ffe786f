// Stand-in for Microsoft.Office.Interop.Excel._Workbook, from the Excel interop assembly (Excel is a host program, not rebuilt):
// only the members the add-in calls.

namespace Microsoft.Office.Interop.Excel
{
    public interface _Workbook
    {
        dynamic ActiveSheet { get; }
        Application Application { get; }
        void Close(object SaveChanges = null, object Filename = null, object RouteWorkbook = null);
        string FullName { get; }
        string Name { get; }
        Names Names { get; }
        string Path { get; }
        void Save();
        void SaveAs(object Filename, object FileFormat, object Password, object WriteResPassword, object ReadOnlyRecommended, object CreateBackup, XlSaveAsAccessMode AccessMode, object ConflictResolution, object AddToMru, object TextCodepage, object TextVisualLayout, object Local);
        bool Saved { get; set; }
        Windows Windows { get; }
        Sheets Worksheets { get; }
    }
}
