/*
 * Infers the order of date parts from a CultureInfo.
 */
using System.Globalization;

namespace Dratanor.Data.Parsing;

public interface IDateOrderInference {
  DatePartOrder GetDateOrder(CultureInfo culture);
}
