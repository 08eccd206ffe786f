/*
 * Resolves named ranges and parses host ranges with ExcelInteropRangeService over a fake workbook.
 * That workbook holds one sheet-scoped and one workbook-scoped name with overlapping text, and the
 * application's names belong to another workbook. The test checks that "Sales" resolves to the
 * workbook's own name and not to the one matched first or to the other workbook's. It also checks
 * that an unknown name throws, and that a picked range comes back as a named or a specific range
 * depending on whether it has a name.
 */
using Dratanor.Data.Primitives.Excel;
using Dratanor.Data.Readers.Excel;
using Dratanor.Data.Readers.Excel.Exceptions;
using Dratanor.Excel.Services;
using Dratanor.Tests.PowerPoint;
using Xunit;
using XL = Microsoft.Office.Interop.Excel;

namespace Dratanor.Tests.Excel;

public class RangeServiceTests
{
    /// <summary>
    /// Hands the fake workbook to the service through the IRentedWorkbook interface.
    /// </summary>
    private sealed class Rented(XL.Workbook workbook) : IRentedWorkbook
    {
        public XL.Workbook UnwrapUnsafe() => workbook;
    }

    /// <summary>
    /// Builds a range on the sheet at the given first row and column, with the given row and column
    /// counts, and an optional name.
    /// </summary>
    private static XL.Range HostRange(XL.Worksheet sheet, int row, int column, int rows, int columns, XL.Name name = null) =>
        FakeHost.Create<XL.Range>(("Worksheet", sheet), ("Row", row), ("Column", column), ("Name", name),
            ("Rows", FakeHost.Create<XL.Range>(("Count", rows))), ("Columns", FakeHost.Create<XL.Range>(("Count", columns))));

    [Fact]
    public void AWorkbookNameHiddenBySheetNameIsFoundByItsExactTextAndAPickedNamedRangeStaysNamed()
    {
        var book = FakeHost.Create<XL.Workbook>(("FullName", @"C:\Reports\Sales.xlsx"));
        var sheet = FakeHost.Create<XL.Worksheet>(("Name", "Data"), ("Parent", book));
        // Row 9, column 9, one cell: I9.
        var sheetName = FakeHost.Create<XL.Name>(("Name", "Data!Sales"), ("Parent", sheet), ("RefersToRange", HostRange(sheet, 9, 9, 1, 1)));
        // Row 2, column 3 is C2; 4 rows and 2 columns reach D5, so C2:D5.
        var bookName = FakeHost.Create<XL.Name>(("Name", "Sales"), ("Parent", book), ("RefersToRange", HostRange(sheet, 2, 3, 4, 2)));
        var all = new List<XL.Name> { sheetName, bookName };
        // As the host does on a sheet with a name of its own: the sheet's name answers first.
        var names = FakeHost.Create<XL.Names>(
            ("Item", (Func<object, object, object, XL.Name>)((index, _, __) =>
                all.FirstOrDefault(n => n.Name.EndsWith((string)index)) ?? throw new System.Runtime.InteropServices.COMException())),
            ("GetEnumerator", (Func<System.Collections.IEnumerator>)(() => all.GetEnumerator())));
        FakeHost.Of(book).Members["Names"] = names;
        // Another workbook is active: the application's names are that workbook's.
        var otherName = FakeHost.Create<XL.Name>(("Name", "Sales"), ("RefersToRange", HostRange(sheet, 7, 7, 1, 1)));
        FakeHost.Of(book).Members["Application"] = FakeHost.Create<XL.Application>(("Names", FakeHost.Create<XL.Names>(
            ("Item", (Func<object, object, object, XL.Name>)((_, _, _) => otherName)))));
        var service = new ExcelInteropRangeService();
        var workbook = new Rented(book);

        // Must give the workbook name's C2:D5, not the sheet name's I9 or the other workbook's G7
        // range.
        var specific = service.ResolveAddress(workbook, new NamedRange("Sales"));
        var sheetScoped = service.ResolveAddress(workbook, new NamedRange("Data!Sales"));

        Assert.Equal(("Data", "C2:D5"), (specific.Worksheet, specific.Range.ToReferenceString(XlReferenceStyle.A1)));
        Assert.Equal("I9", sheetScoped.Range.ToReferenceString(XlReferenceStyle.A1));
        // No name ends with "Costs", so the fake throws and the service reports the name as
        // invalid.
        Assert.Throws<InvalidNamedRangeException>(() => service.ResolveAddress(workbook, new NamedRange("Costs")));
        // A range that carries a name is parsed back as that name.
        Assert.Equal(new NamedRange("Sales"), service.ParseRange(HostRange(sheet, 2, 3, 4, 2, bookName)));
        // Without a name, the same range is parsed as a specific range with its address.
        Assert.Equal("C2:D5", Assert.IsType<SpecificExcelRange>(service.ParseRange(HostRange(sheet, 2, 3, 4, 2))).Range.ToReferenceString(XlReferenceStyle.A1));
    }
}
