// Stand-in for Microsoft.Office.Interop.Excel.Worksheet, from the Excel interop assembly (Excel is a host program, not rebuilt):
// only the members the add-in calls.

namespace Microsoft.Office.Interop.Excel
{
    public interface Worksheet : DocEvents_Event
    {
        void Activate();
        void Calculate();
        Range Cells { get; }
        Range Columns { get; }
        string Name { get; set; }
        Names Names { get; }
        dynamic Parent { get; }
        Microsoft.Office.Core.ParameterizedProperty<object, object, Range> Range { get; }
        Range Rows { get; }
    }
}
