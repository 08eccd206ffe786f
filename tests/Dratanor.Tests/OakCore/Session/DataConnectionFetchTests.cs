/*
 * FetcherOver wires the real importer, readers, session factory and fetchers over fakes. Those
 * fakes are a running session whose application lists one workbook, and a file service that
 * resolves every path to c_path. WorkbookWithTotals builds a fake workbook whose sheet, range and
 * name refer to one another, and LinkedTo makes a service pointing at a range in that file. Each
 * test links a service, fetches it, and checks either the data read back or the exception naming
 * what is gone.
 */
using System.Collections.Immutable;
using Dratanor.Data;
using Dratanor.Data.DataServices;
using Dratanor.Data.Excel.Readers;
using Dratanor.Data.Excel.Reading;
using Dratanor.Data.Excel.Services;
using Dratanor.Data.Exceptions;
using Dratanor.Data.Infrastructure;
using Dratanor.Data.Parsing;
using Dratanor.Data.Primitives;
using Dratanor.Data.Primitives.Excel;
using Dratanor.Data.Readers.Excel;
using Dratanor.Excel.Augmentation;
using Dratanor.Excel.Augmentation.Session;
using Dratanor.Library.Serializable.Storage;
using Dratanor.Office.Augmentation.Threading;
using Dratanor.Oak.Core.DataImport;
using Dratanor.Oak.Core.DataServiceManagement;
using Dratanor.Tests.PowerPoint;
using Grunt.Sources.Excel;
using Xunit;
using Workbook = Dratanor.Data.Primitives.Workbook;
using Range = Dratanor.Data.Primitives.Excel.Range;

namespace Dratanor.Tests.OakCore.Session;

/// <summary>
/// A session fetches a connected Excel data service through its data service fetcher, which reads
/// the workbook the way the add-in does: from a running Excel that has it open.
/// </summary>
public sealed class DataConnectionFetchTests
{
    /// <summary>
    /// The path shared by the link, the file service and the fake workbooks' FullName.
    /// </summary>
    private const string c_path = @"C:\Reports\Sales.xlsx";

    // Excel runs with the workbook open.
    private static ExcelDataServiceFetcher FetcherOver(IWorkbook workbook)
    {
        // Each enumeration builds a new list, so the workbooks can be enumerated any number of
        // times.
        var application = FakeHost.Create<IApplication>(("Workbooks", FakeHost.Create<IWorkbookCollection>(
            ("GetEnumerator", new Func<IEnumerator<IWorkbook>>(() => new List<IWorkbook> { workbook }.GetEnumerator())))));
        var session = FakeHost.Create<IExcelSession>(("GetApplication", new Func<IApplication>(() => application)));
        // The only running session is the one above; the new-process resolver below is a fake with
        // nothing configured.
        var running = FakeHost.Create<IExistingExcelSessionResolver>(("Resolve", new Func<IEnumerable<IExcelSession>>(() => [session])));
        // Every path resolves to c_path, whatever file is linked.
        var files = FakeHost.Create<IFileService>(("GetLocalFilePath", new Func<IFilePath, string>(path => c_path)));

        // The reader resolver gets real Excel readers and parsers; only its configuration is a
        // fake.
        var readers = new StrategicExcelDataReaderResolver(FakeHost.Create<Dratanor.Oak.Core.Configuration.IConfiguration>(),
            new ExcelReader(), new ExcelPropertyReader(), new ExcelRangeStyleReader(), new ExcelDataParser(new ExcelNumberFormatParser()));
        var importer = new ExcelImporter(readers, new ExcelRangeResolver(), new DefaultRangeValidator());
        var sessions = new ExcelImportSessionFactory(importer,
            new ExcelImportSessionWorkbookResolverFactory(files, running, FakeHost.Create<INewProcessExcelSessionResolver>()),
            FakeHost.Create<IOleMessageFilterRegistrator>(), FakeHost.Create<IOleMessageFilterFactory>(), FakeHost.Create<IServerBusyHandler>());

        return new ExcelDataServiceFetcher(new ExcelDataFetcher(sessions, new PassThroughExcelScheduler()));
    }

    private static ExcelDataService LinkedTo(IExcelRange range)
    {
        var definition = ExcelImportDefinition.Create(new ExcelAddress(new Workbook(new AbsoluteFilePath(c_path), true), range));
        // The service starts with empty external data, and that data's timestamp is the baseline
        // the fetched data must pass.
        return ExcelDataService.Create(DataServiceKey.CreateUnique(), definition, new CompositeData(new ExternalOverridableData(ExternalData.Empty)));
    }

    // The named range Totals refers to A1:B3 of the sheet Sales: a header row, then two years and
    // their totals.
    private static IWorkbook WorkbookWithTotals(double firstTotal)
    {
        // Two columns by three rows, addressed as column then row: a header row, then one row per
        // year.
        var values = CellValueCollection.CreateEmpty(2, 3);
        values.SetValue(0, 0, "Year");
        values.SetValue(1, 0, "Total");
        for (int row = 1; row < 3; row++)
        {
            values.SetValue(0, row, 2023.0 + row);
            // With firstTotal 40, the totals are 40 and then 41.
            values.SetValue(1, row, firstTotal + row - 1);
        }

        // These are declared null first so the lambdas below capture the variables and see objects
        // assigned later; range, worksheet and workbook each point at another.
        IWorkbook workbook = null;
        IWorksheet worksheet = null;
        IRange range = null;
        // Every fake has Hidden set to false, so every row and column counts as shown.
        IEnumerable<T> Shown<T>(int count) where T : class =>
            Enumerable.Range(0, count).Select(_ => FakeHost.Create<T>(("Hidden", false))).ToList();
        var application = FakeHost.Create<IApplication>(("ReferenceStyle", Dratanor.Excel.ReferenceStyle.xlA1));
        // The column and row counts match the values, and every cell reports the General number
        // format.
        range = FakeHost.Create<IRange>(
            ("Values", values),
            ("GetCell", new Func<int, int, ICell>((c, r) => FakeHost.Create<ICell>(("NumberFormat", "General")))),
            ("Worksheet", new Func<IWorksheet>(() => worksheet)),
            ("Columns", FakeHost.Create<IColumnCollection>(("Count", 2))),
            ("Rows", FakeHost.Create<IRowCollection>(("Count", 3))),
            ("EntireColumns", FakeHost.Create<IEntireColumnCollection>(("GetEnumerator",
                new Func<IEnumerator<IEntireColumn>>(() => Shown<IEntireColumn>(2).GetEnumerator())))),
            ("EntireRows", FakeHost.Create<IEntireRowCollection>(("GetEnumerator",
                new Func<IEnumerator<IEntireRow>>(() => Shown<IEntireRow>(3).GetEnumerator())))));
        // GetRange returns the same range for any definition it is asked for.
        worksheet = FakeHost.Create<IWorksheet>(
            ("Name", "Sales"),
            ("Workbook", new Func<IWorkbook>(() => workbook)),
            ("GetRange", new Func<RangeDefinition, IRange>(_ => range)));
        // Only the sheet named Sales and the name Totals resolve; any other name gives null.
        workbook = FakeHost.Create<IWorkbook>(
            ("FullName", c_path),
            ("Application", application),
            ("GetWorksheet", new Func<string, IWorksheet>(name => name == "Sales" ? worksheet : null)),
            ("Names", FakeHost.Create<INameCollection>(("Item", new Func<string, Dratanor.Excel.Augmentation.Scope, IName>((name, scope) =>
                name == "Totals" ? FakeHost.Create<IName>(("RefersToRange", range)) : null)))));
        return workbook;
    }

    [Fact]
    public async Task A_linked_range_is_read_again_from_the_open_workbook()
    {
        var service = LinkedTo(new NamedRange("Totals"));

        var data = await FetcherOver(WorkbookWithTotals(firstTotal: 40)).FetchAsync(service, CancellationToken.None);

        // The header row comes back as a data row, so three rows are read.
        Assert.Equal((2, 3), (data.Columns.Length, data.Rows.Length));
        // Column 1, row 1 is the first total below the header.
        var total = data.GetCell(new CellDataKey(data.Columns[1].Key, data.Rows[1].Key)).Content.ToPlainText();
        Assert.Equal("40", total);
        // The fetch stamps new data, later than the empty data the service was created with.
        Assert.True(data.Timestamp > service.GetExternalData().Timestamp);
    }

    [Fact]
    public async Task A_linked_named_range_that_no_longer_exists_fails_the_fetch()
    {
        // This workbook's names collection has nothing configured, so the link to Totals finds no
        // range.
        var workbook = FakeHost.Create<IWorkbook>(("FullName", c_path),
            ("Names", FakeHost.Create<INameCollection>()));
        var service = LinkedTo(new NamedRange("Totals"));
        var fetcher = FetcherOver(workbook);

        // The fetcher still accepts the service; the missing name shows only when fetching.
        Assert.True(fetcher.CanFetch(service));
        var missing = await Assert.ThrowsAsync<NamedRangeMissingException>(() => fetcher.FetchAsync(service, CancellationToken.None));
        Assert.Equal("Totals", missing.Name);
    }

    [Fact]
    public async Task A_linked_range_on_a_worksheet_that_was_deleted_fails_the_fetch()
    {
        // The workbook holds the sheet Sales only; the range was linked on Budget.
        var service = LinkedTo(new SpecificExcelRange("Budget", new Range(new ConstrainedColumnSpan(1, 2), new ConstrainedRowSpan(1, 3))));

        // Only Sales resolves in this workbook, so looking up Budget gets null and the fetch
        // throws.
        var missing = await Assert.ThrowsAsync<WorksheetMissingException>(() => FetcherOver(WorkbookWithTotals(firstTotal: 40)).FetchAsync(service, CancellationToken.None));

        // The exception names the worksheet the range was linked on.
        Assert.Equal("Budget", missing.Name);
    }
}
