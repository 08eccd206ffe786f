using System.Buffers;
using System.Collections.Frozen;
using System.Collections.Immutable;
using Dratanor.Data.Infrastructure;
using Dratanor.Data.Infrastructure.Primitives;

namespace Dratanor.Data.Readers;

/// <summary>
/// A sample data reader that just returns static data, to be used for testing and demonstration purposes.
/// </summary>
public sealed class StaticDataReader : IDataReader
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
    public static readonly StaticDataReader Instance = new();

    /// <summary>
    /// The column and row key lists hold four entries each; definitions beyond four get generated
    /// keys below.
    /// </summary>
    private readonly int _cols;
    private readonly int _rows;

    private readonly object _mutex = new();
    private RawData<ContentCell>? _cache;

    /// <summary>
    /// Creates a new instance.
    /// </summary>
    public StaticDataReader()
    {
        _cols = 4;
        _rows = 4;
    }

    /// <summary>
    /// Creates a new instance.
    /// </summary>
    public StaticDataReader(int cols, int rows)
    {
        // Sizes must be positive; with fewer than two columns the text and list columns computed
        // as _cols - 2 and _cols - 1 would fall on a negative index.
        ArgumentOutOfRangeException.ThrowIfLessThan(cols, 2);
        ArgumentOutOfRangeException.ThrowIfNegativeOrZero(rows);
        _cols = cols;
        _rows = rows;
    }

    private RawData<ContentCell> CreateDataTable()
    {
        var builder = RawData<ContentCell>.CreateBuilder(_cols, _rows);
        // Data
        for (int row = 0; row < _rows; row++)
        {
            //Monetary/Number values
            for (var col = 0; col < _cols - 2; col++)
            {
                double value = 2 * row + col;
                var data = new NumberRun(new Number(value));
                builder[col, row] = new ContentCell(Text.FromInline(data), InteriorStyle.Empty);
            }

            //Text values
            var inlineText = new IInline[]
            {
                new TextRun("Some text in row: "),
                new NumberRun(new Number(row)),
                new TextRun(" Nice!")
            };
            var inlineParagraph = Paragraph.FromInlines([.. inlineText]);
            // The second-to-last column holds a paragraph mixing text and the row number, e.g.
            // "Some text in row: 2 Nice!".
            builder[_cols - 2, row] = new ContentCell(Text.FromBlocks([inlineParagraph]), InteriorStyle.Empty);

            //Lists
            var text = "Below you can see the point of everything.";
            var text1 = "This is a good point.";
            var text2 = "This is maybe an even better point.";
            var text3 = "If you are not convinced by now this will definitely do it.";
            var paragraph = Paragraph.FromInlines([new TextRun(text)]);
            var paragraph1 = Paragraph.FromInlines([new TextRun(text1)]);
            var paragraph2 = Paragraph.FromInlines([new TextRun(text2)]);
            var paragraph3 = Paragraph.FromInlines([new TextRun(text3)]);
            var listItem0 = ListItem.FromBlocks(paragraph);
            var listItem1 = ListItem.FromBlocks(paragraph1);
            var listItem2 = ListItem.FromBlocks(paragraph2);
            var listItem3 = ListItem.FromBlocks(paragraph3);
            var list = ListBlock.FromItems(listItem0, listItem1, listItem2, listItem3);
            var listText = Text.FromBlocks([list]);
            // The last column holds a four-item bulleted list, the same in every row.
            builder[_cols - 1, row] = new ContentCell(listText, InteriorStyle.Empty);
        }

        // MoveToImmutable throws unless exactly _cols definitions are added, so the loop adds one
        // per column, using the fixed keys first.
        var columnsBuilder = ImmutableArray.CreateBuilder<DataDimensionDefinition>(_cols);
        for (int col = 0; col < _cols; col++)
        {
            var columnKey = col < s_columnKeys.Length ? s_columnKeys[col] : new DataDimensionKey(Guid.NewGuid());
            columnsBuilder.Add(new DataDimensionDefinition(columnKey, $"Static column {col + 1}", true));
        }
        var rowsBuilder = ImmutableArray.CreateBuilder<DataDimensionDefinition>(_rows);
        for (int row = 0; row < _rows; row++)
        {
            var rowKey = row < s_rowKeys.Length ? s_rowKeys[row] : new DataDimensionKey(Guid.NewGuid());
            rowsBuilder.Add(new DataDimensionDefinition(rowKey, $"Static row {row + 1}", true));
        }
        return builder.ToImmutable(columnsBuilder.MoveToImmutable(), rowsBuilder.MoveToImmutable());
    }

    /// <inheritdoc />
    public RawData<ContentCell> Read()
    {
        // Built once under the lock and then shared; every Read returns the same cached table.
        lock (_mutex)
        {
            _cache ??= CreateDataTable();
        }
        return _cache;
    }
}
