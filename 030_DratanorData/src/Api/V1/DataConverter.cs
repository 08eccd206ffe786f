/*
 * Turns a row-major request payload into a raw data grid of content cells, indexed column first
 * and row second. ConvertToRawData checks that the payload has rows and a non-empty first row, and
 * takes the column count from that first row. It then fills every cell by pairing each value with
 * its optional per-cell number format and passing both to CreateContent. Column and row
 * definitions come last, from the injected key mapping strategy, sized to the same counts. The
 * builder combines them with the cells to give the result.
 */
using System;
using System.Globalization;
using Dratanor.Data.Infrastructure;
using Dratanor.Data.NumberFormatting;
using Dratanor.Data.Parsing;

namespace Dratanor.Data.Api.V1;

public sealed class DataConverter : IDataConverter {
  /// <summary>
  /// One parser instance is shared by every converter and every call.
  /// </summary>
  private static readonly ExcelNumberFormatParser s_excelNumberFormatParser = new ExcelNumberFormatParser();
  /// <summary>
  /// Read from CultureInfo.CurrentCulture once, when the type is first initialised, so a later
  /// culture change does not reach formats parsed here.
  /// </summary>
  private static NumberFormatLocalizationInfo s_currentCulture = NumberFormatLocalizationInfo.FromCulture(CultureInfo.CurrentCulture);

  private readonly IDataKeyMappingStrategy _keyMappingStrategy;

  public DataConverter(IDataKeyMappingStrategy keyMappingStrategy) {
    _keyMappingStrategy = keyMappingStrategy;
  }

  /// <summary>
  /// Maps one payload value to cell text by its runtime type, and the number format is consulted
  /// only for doubles. Matching is by exact boxed type, so a boxed float, decimal or bool reaches
  /// the throw below.
  /// </summary>
  private static Infrastructure.Text CreateContent(object? value, string? numberFormat) {
    // A missing value becomes empty text rather than an error.
    if (value is null) {
      return Infrastructure.Text.Empty;
    }

    if (value is string s) {
      return Infrastructure.Text.FromString(s);
    }

    // A blank or whitespace format keeps the invariant default; otherwise the format string is
    // parsed and converted using the culture captured above. Example: 0.5 with "0%" gets a parsed
    // format, while 0.5 with "  " gets DefaultInvariant.
    if (value is double d) {
      CompositeNumberFormat format = CompositeNumberFormat.DefaultInvariant;
      if (!string.IsNullOrWhiteSpace(numberFormat)) {
        ExcelNumberFormat excelNumberFormat = s_excelNumberFormatParser.Parse(numberFormat);
        format = ExcelNumberFormatConverter.CreateFromExcelFormat(excelNumberFormat, s_currentCulture);
      }
      return Infrastructure.Text.FromInline(new Infrastructure.NumberRun(new Infrastructure.Primitives.Number(d, format), Infrastructure.TextStyle.Empty));
    }

    // Integers always use the invariant default, even when the payload gives a number format for
    // this cell.
    if (value is int i) {
      return Infrastructure.Text.FromInline(new Infrastructure.NumberRun(new Infrastructure.Primitives.Number(i, CompositeNumberFormat.DefaultInvariant), Infrastructure.TextStyle.Empty));
    }

    if (value is long l) {
      return Infrastructure.Text.FromInline(new Infrastructure.NumberRun(new Infrastructure.Primitives.Number(l, CompositeNumberFormat.DefaultInvariant), Infrastructure.TextStyle.Empty));
    }

    // Any other runtime type stops the whole conversion.
    throw new InvalidOperationException($"Cannot parse object of type: [{value.GetType()}]");
  }

  /// <summary>
  /// Throws InvalidOperationException when Data is null, has no rows, or its first row has null or
  /// empty Values.
  /// </summary>
  public RawData<Infrastructure.ContentCell> ConvertToRawData(ApiData input) {
    if (input.Data is null) {
      throw new InvalidOperationException("Cannot create data without data input");
    }

    int rowCount = input.Data.Length;
    if (rowCount == 0) {
      throw new InvalidOperationException("Cannot create data with zero rows");
    }

    // Only the first row sets the column count; if its Values is null, that counts as zero columns
    // and is rejected.
    int columnCount = input.Data[0].Values?.Length ?? 0;
    if (columnCount == 0) {
      throw new InvalidOperationException("Cannot create data with zero columns");
    }

    // The builder is sized columns first, then rows, and is indexed in the same order below.
    RawData<Infrastructure.ContentCell>.Builder builder = RawData<Infrastructure.ContentCell>.CreateBuilder(columnCount, rowCount);
    for (int columnIndex = 0; columnIndex < columnCount; columnIndex++) {
      for (int rowIndex = 0; rowIndex < rowCount; rowIndex++) {
        // A later row whose Values is null yields a null value here, which becomes empty text.
        object? value = input.Data[rowIndex].Values?[columnIndex];
        // Example: in a 3-row payload whose NumberFormat holds only 2 rows, row index 2 gets null
        // and falls back to the invariant format.
        string? numberFormat = GetNumberFormat(input, rowIndex, columnIndex);
        Infrastructure.Text content = CreateContent(value, numberFormat);
        builder[columnIndex, rowIndex] = new Infrastructure.ContentCell(content, Infrastructure.InteriorStyle.Empty, null);
      }
    }

    // Definitions are requested only after all cells are built, using the counts derived above.
    var columnDefinitions = _keyMappingStrategy.CreateColumnDefinitions(columnCount);
    var rowDefinitions = _keyMappingStrategy.CreateRowDefinitions(rowCount);
    return builder.ToImmutable(columnDefinitions, rowDefinitions);
  }

  /// <summary>
  /// Walks the jagged NumberFormat array with checks at each level: a null outer array, a missing
  /// or null row, or a row too short for the column all give null. A null entry inside a row is
  /// returned as null as well.
  /// </summary>
  private string? GetNumberFormat(ApiData input, int row, int column) {
    if (input.NumberFormat is not null
      && input.NumberFormat.Length > row
      && input.NumberFormat[row] is not null
      && input.NumberFormat[row].Length > column) {
      return input.NumberFormat[row][column];
    }

    return null;
  }
}
