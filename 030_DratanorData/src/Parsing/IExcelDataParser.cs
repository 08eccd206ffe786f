/*
 * Converts dates, doubles, strings and untyped values into styled cell text. ParseObject takes the
 * text style before the baseline map, but ParseString takes the map before the style, so check
 * argument order at each call.
 */
using System;
using Dratanor.Data.Infrastructure;

namespace Dratanor.Data.Parsing;

public interface IExcelDataParser {
  Infrastructure.Text ParseDate(DateTime value, TextStyle textStyle, string pattern);
  Infrastructure.Text ParseDouble(double d, TextStyle textStyle, string pattern);
  Infrastructure.Text ParseObject(
    object value,
    string numberFormat,
    TextStyle textStyle,
    IBaselineAlignmentCharacterMap baselineCharacterMap
  );

  Infrastructure.Text ParseString(
    string text,
    IBaselineAlignmentCharacterMap baselineAlignmentCharacterMap,
    TextStyle textStyle
  );
}
