/*
 * Produces a small table of random signed numbers with column and row definitions, in the shape
 * any IDataReader returns. Each Read call draws a new size and new values from the instance's
 * Random, so successive calls differ. The dimension keys stay fixed by position, so column n
 * always gets the n-th entry of the column key list and row n the n-th row key. Two instances
 * built with the same seed yield the same sequence of tables.
 */
using System.Buffers;
using System.Collections.Frozen;
using System.Collections.Immutable;
using Dratanor.Data.Infrastructure;
using Dratanor.Data.Infrastructure.Primitives;

namespace Dratanor.Data.Readers;

/// <summary>
/// A sample data reader that just returns randomly generated data.
/// </summary>
public sealed class RandomDataReader : IDataReader
{
    // Use some fixed keys for each column and row, so that we get a consistent experience when using random data
    private static readonly DataDimensionKey[] s_columnKeys =
    [
        new DataDimensionKey(Guid.ParseExact("{40A9451C-A8D1-4F9E-AFE1-6668C3F41EDF}", "B")),
        new DataDimensionKey(Guid.ParseExact("{DF8A58A6-08C2-4BF5-8D4C-BE43843A3F8A}", "B")),
        new DataDimensionKey(Guid.ParseExact("{0D21FF2D-D01C-44F5-9CA2-623B7138C7A5}", "B")),
        new DataDimensionKey(Guid.ParseExact("{25AEA024-E88E-41E7-ACC0-75AAC03D0ECE}", "B")),
        new DataDimensionKey(Guid.ParseExact("{53B6D268-9042-4491-9DB8-C6B7987CB7F3}", "B")),
        new DataDimensionKey(Guid.ParseExact("{DCC936C3-DF56-4AA5-AD92-593C9FF8E45D}", "B")),
        new DataDimensionKey(Guid.ParseExact("{3807A5DE-DB63-4DC4-A15B-4C2BE3BECBA0}", "B")),
        new DataDimensionKey(Guid.ParseExact("{7010469B-C144-45B6-91FE-7407E38EC523}", "B")),
        new DataDimensionKey(Guid.ParseExact("{5BE56D1A-8EA4-4B15-85E4-FD7565CF7403}", "B")),
        new DataDimensionKey(Guid.ParseExact("{82F27534-00D9-4EBB-B3D9-20CCBACE74A8}", "B")),
    ];
    // Use some fixed keys for each column and row, so that we get a consistent experience when using random data
    private static readonly DataDimensionKey[] s_rowKeys =
    [
        new DataDimensionKey(Guid.ParseExact("{F42AA3FC-1ACD-4773-A29D-F1250AAE3E1E}", "B")),
        new DataDimensionKey(Guid.ParseExact("{B8D6F49D-8029-4592-9403-F690296D786E}", "B")),
        new DataDimensionKey(Guid.ParseExact("{576857B8-8942-490F-A148-426FA34E97C0}", "B")),
        new DataDimensionKey(Guid.ParseExact("{80CAEEE1-0A23-4A17-B98B-CA4E3DD2C91C}", "B")),
        new DataDimensionKey(Guid.ParseExact("{E7D5574F-7CED-453A-BCF7-B0B0CBC29248}", "B")),
        new DataDimensionKey(Guid.ParseExact("{376D06E5-D7C9-4C99-9E48-B06ADA89F4E2}", "B")),
        new DataDimensionKey(Guid.ParseExact("{F9F5F135-5034-4AAE-96AF-8366D470C5BF}", "B")),
        new DataDimensionKey(Guid.ParseExact("{0FA1F2B4-1082-4B1F-BD68-4C6F847E1BF7}", "B")),
        new DataDimensionKey(Guid.ParseExact("{BDEB8F10-04FE-4B57-A670-7ED8AD0E2272}", "B")),
        new DataDimensionKey(Guid.ParseExact("{1FA03AE6-46B1-465E-A4B4-1FFEF45E7222}", "B")),
    ];

    /// <summary>
    /// A static instance.
    /// </summary>
    public static readonly RandomDataReader Instance = new();

    /// <summary>
    /// Seeded once per instance, and the parameterless constructor uses the current millisecond (0
    /// to 999) as the seed.
    /// </summary>
    private readonly Random _random;

    /// <summary>
    /// Creates a new instance.
    /// </summary>
    public RandomDataReader()
        : this(DateTime.Now.Millisecond)
    { }

    /// <summary>
    /// Creates a new instance.
    /// </summary>
    public RandomDataReader(int seed)
    {
        _random = new Random(seed);
    }

    /// <summary>
    /// Returns a magnitude in [20, 170) rounded to five decimals, with a random sign. For example,
    /// NextDouble 0.5 gives 20 + 75 = 95, and a sign draw of 0 turns it into -95.
    /// </summary>
    private double GetNextValue()
    {
        double value = 20 + (_random.NextDouble() * 150);
        value = Math.Round(value, 5);
        // Next(0, 2) returns 0 or 1, so either sign is equally likely.
        var sign = _random.Next(0, 2);
        if (sign == 0)
        { value = -value; }

        return value;
    }

    /// <inheritdoc />
    public RawData<ContentCell> Read()
    {
        // Upper bounds are exclusive, so cols is 2 to 8 and rows is 2 to 4, which keeps both
        // within the ten fixed keys used for the definitions below.
        int cols = _random.Next(2, 9);
        int rows = _random.Next(2, 5);
        var builder = RawData<ContentCell>.CreateBuilder(cols, rows);
        // Data
        for (int i = 0; i < rows; i++)
        {
            for (int col = 0; col < cols; col++)
            {
                var value = GetNextValue();
                // Each number uses the default composite format and an empty text style.
                var data = new NumberRun(new Number(value, NumberFormatting.CompositeNumberFormat.Default), TextStyle.Empty);
                // The builder is indexed column first, then row.
                builder[col, i] = new ContentCell(Text.FromInline(data), InteriorStyle.Empty);
            }
        }
        // Capacity equals the number of definitions added next, which MoveToImmutable requires,
        // since it throws if count and capacity differ.
        var columnsBuilder = ImmutableArray.CreateBuilder<DataDimensionDefinition>(cols);
        for (int col = 0; col < cols; col++)
        { columnsBuilder.Add(new DataDimensionDefinition(s_columnKeys[col], $"Random column {col + 1}", true)); }
        var rowsBuilder = ImmutableArray.CreateBuilder<DataDimensionDefinition>(rows);
        for (int row = 0; row < rows; row++)
        { rowsBuilder.Add(new DataDimensionDefinition(s_rowKeys[row], $"Random row {row + 1}", true)); }
        // The cell grid and both definition arrays are frozen together into one result.
        return builder.ToImmutable(columnsBuilder.MoveToImmutable(), rowsBuilder.MoveToImmutable());
    }
}
