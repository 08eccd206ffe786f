namespace Dratanor.Data.Helpers;
using Dratanor.Data.Infrastructure;

using System.Collections.Immutable;
using System.Data;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// Reads database results into rows and builds column and row definitions whose keys stay the same
/// between loads.
/// </summary>
public static class SqlHelper
{
    /// <summary>
    /// Generates a deterministic GUID from a string.
    /// Same input will always produce the same GUID.
    /// </summary>
    public static Guid GenerateDeterministicGuid(string input)
    {
        // UTF-8 bytes are used so the hash does not depend on the platform's default encoding.
        byte[] hash = SHA256.HashData(Encoding.UTF8.GetBytes(input));

        // GUID is 128 bits (16 bytes)
        // SHA256 produces 256 bits (32 bytes)
        // We'll use the first 16 bytes of the hash
        var guidBytes = new byte[16];
        Array.Copy(hash, guidBytes, 16);

        // The version and variant bits are not set, so the result is not a standard name-based
        // GUID. It is stable only for the same input text.
        return new Guid(guidBytes);
    }

    /// <summary>
    /// Creates column definitions from the reader's columns.
    /// </summary>
    public static ImmutableArray<DataDimensionDefinition> CreateColumnDefinitionsWithTypes(
        IDataReader reader)
    {
        // Unlike ReadRows, this method reads only the schema. It does not move the reader.
        int columnCount = reader.FieldCount;
        ImmutableArray<DataDimensionDefinition>.Builder columnsBuilder =
            ImmutableArray.CreateBuilder<DataDimensionDefinition>();
        var columnTypes = new Type[columnCount];
        for (int i = 0; i < columnCount; i++)
        {
            string columnName = reader.GetName(i);

            // Generate deterministic GUID based on column name
            Guid columnKey = GenerateDeterministicGuid($"column::{i}::{columnName}");

            columnsBuilder.Add(new DataDimensionDefinition(
                new DataDimensionKey(columnKey),
                columnName,
                true));
            // These field types are collected but never returned.
            columnTypes[i] = reader.GetFieldType(i);
        }

        return columnsBuilder.ToImmutable();
    }

    /// <summary>
    /// Reads all rows from the data reader into a list.
    /// When requested, the column names are added first as a header row.
    /// </summary>
    public static List<object[]> ReadRows(
        IDataReader reader,
        bool includeHeaderRow)
    {
        int columnCount = reader.FieldCount;
        var rows = new List<object[]>();

        // The header row is stored as data, so the row count and row keys include it.
        if (includeHeaderRow)
        {
            // Read headers
            var headers = new object[columnCount];
            for (int i = 0; i < columnCount; i++)
            {
                headers[i] = reader.GetName(i);
            }

            rows.Add(headers);
        }

        // Read data rows
        while (reader.Read())
        {
            var rowData = new object[columnCount];
            for (int i = 0; i < columnCount; i++)
            {
                rowData[i] = reader.IsDBNull(i)
                    ? DBNull.Value
                    : reader.GetValue(i);
            }

            rows.Add(rowData);
        }

        return rows;
    }

    /// <summary>
    /// Creates row definitions with meaningful names like "Row N".
    /// </summary>
    public static ImmutableArray<DataDimensionDefinition> CreateRowDefinitions(
        List<object[]> rowData)
    {
        int rowCount = rowData.Count;
        ImmutableArray<DataDimensionDefinition>.Builder rowsBuilder =
            ImmutableArray.CreateBuilder<DataDimensionDefinition>();
        for (int i = 0; i < rowCount; i++)
        {
            string rowName = $"Row {i + 1}";

            // Generate deterministic GUID based on row index/name
            Guid rowKey = GenerateDeterministicGuid($"row::{i}");

            rowsBuilder.Add(
                new DataDimensionDefinition(
                    new DataDimensionKey(rowKey),
                    rowName,
                    true));
        }

        return rowsBuilder.ToImmutable();
    }
}
