// Stand-in for Microsoft.Office.Interop.Excel.Range, from the Excel interop assembly (Excel is a host program, not rebuilt):
// only the members the add-in calls.

using Microsoft.Office.Core;

namespace Microsoft.Office.Interop.Excel
{
    public interface Range
    {
        void Activate();
        ParameterizedProperty<object, object, Characters> Characters { get; }
        int Column { get; }
        Range Columns { get; }
        int Count { get; }
        ParameterizedProperty<XlDirection, object, Range> End { get; }
        Range EntireColumn { get; }
        Range EntireRow { get; }
        Font Font { get; }
        dynamic Hidden { get; set; }
        dynamic HorizontalAlignment { get; set; }
        Interior Interior { get; }
        Range MergeArea { get; }
        dynamic MergeCells { get; set; }
        dynamic Name { get; set; }
        dynamic NumberFormat { get; set; }
        dynamic OutlineLevel { get; set; }
        ParameterizedProperty<object, object, Range> Range { get; }
        int Row { get; }
        Range Rows { get; }
        void Select();
        dynamic Value { get; set; }
        dynamic Value2 { get; set; }
        Worksheet Worksheet { get; }
        Range this[object RowIndex, object ColumnIndex = null] { get; }
    }
}
