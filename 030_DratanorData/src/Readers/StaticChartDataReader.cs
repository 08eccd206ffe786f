/*
 * Supplies one fixed 4 by 4 chart table. The top row holds category labels after an empty corner
 * cell, the first column holds series labels, and the other nine cells hold numbers. The table is
 * built lazily on the first Read and cached under a lock, so every later call on the same instance
 * returns the same object. Its key lists are the same as those of StaticDataReader, so columns and
 * rows share keys by position across the two readers.
 */
using System.Buffers;
using System.Collections.Frozen;
using System.Collections.Immutable;
using Dratanor.Data.Infrastructure;
using Dratanor.Data.Infrastructure.Primitives;

namespace Dratanor.Data.Readers;

/// <summary>
/// A sample data reader that just returns static data, to be used for chart testing and demonstration purposes.
/// </summary>
public sealed class StaticChartDataReader : IDataReader
{
    // Use some fixed keys for each column and row, so that we get a consistent experience
    private static readonly DataDimensionKey[] s_columnKeys =
    [
        new DataDimensionKey(Guid.ParseExact("{26A70215-D4F0-421B-AE92-748B6E9F77F1}", "B")),
        new DataDimensionKey(Guid.ParseExact("{63311F9C-A2C1-4A60-97F4-6FA67221F911}", "B")),
        new DataDimensionKey(Guid.ParseExact("{555F143F-9CD9-42BB-8FBE-E965E5F5FA9C}", "B")),
        new DataDimensionKey(Guid.ParseExact("{E2F67E93-BE73-481D-A177-995B0D791D52}", "B")),
    ];
    // Use some fixed keys for each column and row, so that we get a consistent experience
    private static readonly DataDimensionKey[] s_rowKeys =
    [
        new DataDimensionKey(Guid.ParseExact("{DBC9F201-D08F-446D-A873-1DE39D7EFB54}", "B")),
        new DataDimensionKey(Guid.ParseExact("{1C378DD8-1AFB-4897-B06C-EA81DA3B95EA}", "B")),
        new DataDimensionKey(Guid.ParseExact("{B547246A-A722-47ED-A693-CB6A5D726311}", "B")),
        new DataDimensionKey(Guid.ParseExact("{6F7AF9E0-5F23-4552-ADEF-9F1E8A7AD463}", "B")),
    ];

    /// <summary>
    /// A static instance.
    /// </summary>
    public static readonly StaticChartDataReader Instance = new();

    /// <summary>
    /// Both sizes end up as 4 with either constructor, and the cell layout in CreateDataTable is
    /// written for exactly that size.
    /// </summary>
    private readonly int _cols;
    private readonly int _rows;

    private readonly object _mutex = new();
    /// <summary>
    /// Null until the first Read, written only inside the lock and never cleared.
    /// </summary>
    private RawData<ContentCell>? _cache;

    /// <summary>
    /// Creates a new instance.
    /// </summary>
    public StaticChartDataReader()
    {
        _cols = 4;
        _rows = 4;
    }

    /// <summary>
    /// Creates a new instance.
    /// </summary>
    public StaticChartDataReader(int cols, int rows)
    {
        // Sizes other than four are rejected here, since they cannot match the fixed layout.
        if (cols != s_columnKeys.Length) { throw new ArgumentOutOfRangeException(nameof(cols)); }
        if (rows != s_rowKeys.Length) { throw new ArgumentOutOfRangeException(nameof(rows)); }
        _cols = cols;
        _rows = rows;
    }

    private RawData<ContentCell> CreateDataTable()
    {
        // The grid is addressed as [column, row], so builder[1, 0] is Category A in the header
        // row.
        var builder = RawData<ContentCell>.CreateBuilder(_cols, _rows);
        //1st row
        builder[0, 0] = new ContentCell(Text.Empty, InteriorStyle.Empty);
        builder[1, 0] = new ContentCell(Text.FromInline(new TextRun("Category A")), InteriorStyle.Empty);
        builder[2, 0] = new ContentCell(Text.FromInline(new TextRun("Category B")), InteriorStyle.Empty);
        builder[3, 0] = new ContentCell(Text.FromInline(new TextRun("Category C")), InteriorStyle.Empty);
        //2nd row
        builder[0, 1] = new ContentCell(Text.FromInline(new TextRun("Series 1")), InteriorStyle.Empty);
        // Series 1 reads 20, 23, 28 across Categories A to C, and Series 2 and 3 follow the same
        // pattern below.
        builder[1, 1] = new ContentCell(Text.FromInline(new NumberRun(new Number(20))), InteriorStyle.Empty);
        builder[2, 1] = new ContentCell(Text.FromInline(new NumberRun(new Number(23))), InteriorStyle.Empty);
        builder[3, 1] = new ContentCell(Text.FromInline(new NumberRun(new Number(28))), InteriorStyle.Empty);
        //3rd row
        builder[0, 2] = new ContentCell(Text.FromInline(new TextRun("Series 2")), InteriorStyle.Empty);
        builder[1, 2] = new ContentCell(Text.FromInline(new NumberRun(new Number(15))), InteriorStyle.Empty);
        builder[2, 2] = new ContentCell(Text.FromInline(new NumberRun(new Number(20))), InteriorStyle.Empty);
        builder[3, 2] = new ContentCell(Text.FromInline(new NumberRun(new Number(22))), InteriorStyle.Empty);
        //4th row
        builder[0, 3] = new ContentCell(Text.FromInline(new TextRun("Series 3")), InteriorStyle.Empty);
        builder[1, 3] = new ContentCell(Text.FromInline(new NumberRun(new Number(18))), InteriorStyle.Empty);
        builder[2, 3] = new ContentCell(Text.FromInline(new NumberRun(new Number(19))), InteriorStyle.Empty);
        builder[3, 3] = new ContentCell(Text.FromInline(new NumberRun(new Number(20))), InteriorStyle.Empty);

        // The loop runs over the key list rather than _cols. The constructors make both equal to
        // 4, so MoveToImmutable finds the count equal to the capacity and does not throw.
        var columnsBuilder = ImmutableArray.CreateBuilder<DataDimensionDefinition>(_cols);
        for (int i = 0; i < s_columnKeys.Length; i++)
        {
            columnsBuilder.Add(new DataDimensionDefinition(s_columnKeys[i], $"Chart column {i + 1}", true));
        }

        // The same rule holds for rows: four keys and a capacity of four.
        var rowsBuilder = ImmutableArray.CreateBuilder<DataDimensionDefinition>(_rows);
        for (int i = 0; i < s_rowKeys.Length; i++)
        {
            rowsBuilder.Add(new DataDimensionDefinition(s_rowKeys[i], $"Chart row {i + 1}", true));
        }

        // Definitions are labelled Chart column or Chart row 1 to 4 and are all created with the
        // flag set to true.
        return builder.ToImmutable(columnsBuilder.MoveToImmutable(), rowsBuilder.MoveToImmutable());
    }

    /// <inheritdoc />
    public RawData<ContentCell> Read()
    {
        // The lock stops two first callers from both building a table, and the null-coalescing
        // assignment builds only when nothing is cached yet.
        lock (_mutex)
        {
            _cache ??= CreateDataTable();
        }
        // Reading the field after the lock works because it is assigned once inside the lock and
        // never reset, so the built table is returned.
        return _cache;
    }
}
