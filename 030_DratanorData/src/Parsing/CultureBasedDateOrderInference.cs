using System.Globalization;

namespace Dratanor.Data.Parsing;

/// <summary>
/// Reads the order of day, month and year from the culture's short date pattern. A pattern that
/// lacks one of the three gives Unknown.
/// </summary>
public sealed class CultureBasedDateOrderInference : IDateOrderInference {
  public DatePartOrder GetDateOrder(CultureInfo culture) {
    var pattern = culture.DateTimeFormat.ShortDatePattern;
    var day = pattern.IndexOf('d');
    var month = pattern.IndexOf('M');
    var year = pattern.IndexOf('y');

    if (day < 0 || month < 0 || year < 0)
      return DatePartOrder.Unknown;
    if (year < month && month < day)
      return DatePartOrder.YearMonthDay;
    if (day < month && month < year)
      return DatePartOrder.DayMonthYear;
    if (month < day && day < year)
      return DatePartOrder.MonthDayYear;

    return DatePartOrder.Unknown;
  }
}
