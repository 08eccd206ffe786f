/*
 * Renders a double as text using the kind of number format it is given.
 */
using System.Globalization;
using Dratanor.Data.Infrastructure.Primitives;
using Dratanor.Data.TextRendering;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.NumberFormatting;

public static class FormattedNumberRenderer
{
  public static string Render(double value, INumberFormat numberFormat, CultureInfo culture)
  {
    switch (numberFormat)
    {
      case ProxyNumberFormat proxyNumberFormat:
        return NumberTextRenderer.Render(new(value, proxyNumberFormat.NumberFormat));
      case ForceDateNumberFormat forceDateNumberFormat:
        // The value is read as an OLE Automation date serial, so 1.5 becomes 31 Dec 1899 12:00,
        // and is rendered with the date format; culture is used only on this branch.
        return DateTimeInvariantTextRenderer.Render(new(DateTime.FromOADate(value), forceDateNumberFormat.DateFormat), culture);
      default:
        throw new NotSupportedException($"Unknown {nameof(INumberFormat)} type: [{numberFormat.GetType()}]");
    }
  }
}
