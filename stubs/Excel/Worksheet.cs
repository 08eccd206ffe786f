// Stand-in for Microsoft.Office.Interop.Excel.Worksheet, from the Excel interop assembly (Excel is a host program, not rebuilt):
// only the members the add-in calls.

using Microsoft.Office.Core;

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
        ParameterizedProperty<object, object, Range> Range { get; }
        Range Rows { get; }
    }
}
