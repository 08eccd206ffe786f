/*
 * Builds one series per result row, optionally preceded by a row of column names, converts each
 * field with ToCellValue, and wraps all rows in an ApiData with empty names. The converter turns
 * that into the raw data of the import result.
 */
using System.Globalization;
using Microsoft.Data.SqlClient;
using Dratanor.Data;
using Dratanor.Data.Api.V1;

namespace Dratanor.Oak.Core.DataImport.SqlDatabase;

/// <summary>
/// Reads the rows of a query result into raw data through the API data converter. Numbers stay
/// numbers, a database null gives an empty cell and every other value is read as text.
/// </summary>
public sealed class SqlReader : ISqlDataReader
{
    private readonly IDataConverter _dataConverter;

    public SqlReader(IDataConverter dataConverter)
    {
        _dataConverter = dataConverter;
    }

    /// <summary>
    /// Byte and short widen to int, and float and decimal to double, so a decimal 2.5 becomes the
    /// double 2.5. Any other type, such as a DateTime, becomes text in the current culture.
    /// </summary>
    private static object? ToCellValue(object value)
    {
        return value switch
        {
            DBNull => null,
            string s => s,
            int or long or double => value,
            byte or short => Convert.ToInt32(value, CultureInfo.InvariantCulture),
            float or decimal => Convert.ToDouble(value, CultureInfo.InvariantCulture),
            _ => Convert.ToString(value, CultureInfo.CurrentCulture)
        };
    }

    public SqlDataImportResult Read(SqlDataReader reader, bool includeHeadersAsFirstRow)
    {
        var rows = new List<ApiDataSeries>();
        // FieldCount fixes the width of every row, header included, so all series have the same
        // length.
        var columnCount = reader.FieldCount;

        if (includeHeadersAsFirstRow)
        {
            var names = new object[columnCount];
            for (var c = 0; c < columnCount; c++)
                names[c] = reader.GetName(c);
            rows.Add(new ApiDataSeries(string.Empty, names));
        }

        while (reader.Read())
        {
            var values = new object[columnCount];
            for (var c = 0; c < columnCount; c++)
                values[c] = ToCellValue(reader.GetValue(c))!;
            rows.Add(new ApiDataSeries(string.Empty, values));
        }

        var apiData = new ApiData(string.Empty, string.Empty, null, rows.ToArray(), [], []);
        return new SqlDataImportResult(_dataConverter.ConvertToRawData(apiData));
    }
}
