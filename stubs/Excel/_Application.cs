// Stand-in for Microsoft.Office.Interop.Excel._Application, from the Excel interop assembly (Excel is a host program, not rebuilt):
// only the members the add-in calls.

namespace Microsoft.Office.Interop.Excel
{
    public interface _Application
    {
        Window ActiveWindow { get; }
        Workbook ActiveWorkbook { get; }
        string Caption { get; set; }
        XlCutCopyMode CutCopyMode { get; set; }
        bool DisplayAlerts { get; set; }
        bool EnableEvents { get; set; }
        int Hwnd { get; }
        Names Names { get; }
        object InputBox(string Prompt, object Title = null, object Default = null, object Left = null, object Top = null, object HelpFile = null, object HelpContextID = null, object Type = null);
        void Quit();
        XlReferenceStyle ReferenceStyle { get; set; }
        bool ScreenUpdating { get; set; }
        int SheetsInNewWorkbook { get; set; }
        string Version { get; }
        bool Visible { get; set; }
        Workbooks Workbooks { get; }
    }
}
