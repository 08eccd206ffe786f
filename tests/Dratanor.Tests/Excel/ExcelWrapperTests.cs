/*
 * Builds Excel Interop objects with FakeHost, whose members are given as name and value pairs,
 * wraps them through ApplicationFactory and checks what the wrapper reports: defined names found
 * under their scope, a name's font colour, and whether a range is empty. OpenWorkbook wires one
 * workbook and one sheet into an Application and returns the single wrapped workbook; each test
 * passes in the names that workbook holds.
 */
using System.Runtime.InteropServices;
using Dratanor.Excel.Augmentation;
using Dratanor.Tests.PowerPoint;
using Xunit;
using XL = Microsoft.Office.Interop.Excel;

namespace Dratanor.Tests.Excel;

public class ExcelWrapperTests
{
    /// <summary>
    /// Thrown by the Names.Item member below when no name has the text asked for; the tests expect
    /// the wrapper to turn such a miss into null.
    /// </summary>
    private static readonly COMException s_noSuchName = new("No such name.", unchecked((int)0x8002000B));

    /// <summary>
    /// The name's RefersToRange carries a Font whose Color is the given value; a test that reads no
    /// colour leaves it null.
    /// </summary>
    private static XL.Name HostName(string name, object parent, object fontColor = null) =>
        FakeHost.Create<XL.Name>(("Name", name), ("Parent", parent),
            ("RefersToRange", FakeHost.Create<XL.Range>(("Font", FakeHost.Create<XL.Font>(("Color", fontColor))))));

    /// <summary>
    /// One workbook holding the given defined names; Names.Item finds a name by its text, first
    /// match first, as the host does.
    /// </summary>
    private static IWorkbook OpenWorkbook(Func<XL.Workbook, XL.Worksheet, XL.Name[]> names)
    {
        // Sheet and workbook exist before the names are made so the callback can give either as a
        // name's Parent, which decides the scope the wrapper reports.
        var sheet = FakeHost.Create<XL.Worksheet>(("Name", "Data"));
        var book = FakeHost.Create<XL.Workbook>(("FullName", @"C:\Reports\Sales.xlsx"));
        var hostNames = names(book, sheet);
        // Names is attached after the names exist because Item looks them up: a string index
        // returns the first name with that text or throws, any other index is taken as a one-based
        // int position.
        FakeHost.Of(book).Members["Names"] = FakeHost.Create<XL.Names>(("Count", hostNames.Length),
            ("Item", (Func<object, object, object, XL.Name>)((index, _, __) =>
                index is string text
                    ? hostNames.FirstOrDefault(n => n.Name == text) ?? throw s_noSuchName
                    : hostNames[(int)index - 1])));
        // Workbooks reports a Count of 1 and an Item list holding only this workbook.
        var host = FakeHost.Create<XL.Application>(
            ("Workbooks", FakeHost.Create<XL.Workbooks>(("Count", 1), ("Item", new List<XL.Workbook> { book }))));
        var services = new TestServices();
        // One TestServices instance fills both service arguments; Single fails the test unless
        // exactly one workbook comes back wrapped.
        return new ApplicationFactory(services, services).Create(host).Workbooks.Single();
    }

    [Fact]
    public void ADefinedNameIsFoundUnderItsScopeAndUnknownNamesGiveNothing()
    {
        var workbook = OpenWorkbook((book, sheet) => new[] { HostName("Sales", book), HostName("Costs", sheet) });

        Assert.Equal(@"C:\Reports\Sales.xlsx", workbook.FullName);
        Assert.Equal(Scope.Workbook, workbook.Names.Item("Sales", Scope.Workbook).Scope);
        Assert.Equal(Scope.Worksheet, workbook.Names.Item("Costs", Scope.Worksheet).Scope);
        // Sales exists, but with the workbook as its parent, so a worksheet-scoped lookup for it
        // gives null.
        Assert.Null(workbook.Names.Item("Sales", Scope.Worksheet));
        // The host throws for an unknown name; the wrapper must return null rather than pass the
        // COMException on.
        Assert.Null(workbook.Names.Item("Margin"));
        // Enumeration keeps the host's order of names.
        Assert.Equal(new[] { "Sales", "Costs" }, workbook.Names.Select(n => n.Name));
    }

    [Fact]
    public void AFontColourIsReadFromTheHostsBgrIntegerAndMixedColoursReadAsNone()
    {
        // The host's colour integer keeps red in the low byte, so 0x0000FF must read as red 255;
        // the DBNull colour must read as no colour.
        var workbook = OpenWorkbook((book, _) => new[]
        {
            HostName("Red", book, fontColor: 0x0000FF),
            HostName("Mixed", book, fontColor: DBNull.Value),
        });

        var red = workbook.Names.Item("Red").RefersToRange.Font.Color.Value;

        Assert.Equal((255, 0, 0), (red.R, red.G, red.B));
        Assert.Null(workbook.Names.Item("Mixed").RefersToRange.Font.Color);
    }

    [Fact]
    public void ARangeWithOneBlankCellAmongFilledOnesIsNotEmpty()
    {
        // Lower bounds of 1 in both dimensions match the one-based arrays Excel's Value2 returns;
        // [2, 2] is left null as the one blank cell.
        var values = (object[,])Array.CreateInstance(typeof(object), new[] { 2, 2 }, new[] { 1, 1 });
        values[1, 1] = "North";
        values[1, 2] = 42.0;
        values[2, 1] = "South";
        // Columns.Count and Rows.Count are set to 2 to match the array's shape.
        var cells = FakeHost.Create<XL.Range>(("Value2", values),
            ("Columns", FakeHost.Create<XL.Range>(("Count", 2))), ("Rows", FakeHost.Create<XL.Range>(("Count", 2))));
        var workbook = OpenWorkbook((book, _) => new[] { FakeHost.Create<XL.Name>(("Name", "Sales"), ("Parent", book), ("RefersToRange", cells)) });

        // One null among three filled cells must not make the range read as empty.
        Assert.False(workbook.Names.Item("Sales").RefersToRange.IsEmpty());
    }
}
