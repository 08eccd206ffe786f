using System.Globalization;
using Dratanor.Data.Infrastructure.Primitives;

namespace Dratanor.Data.TextRendering;

/// <summary>
/// Renders a date and time in its own format for a culture; the preset lists preview their
/// formats through it.
/// </summary>
public interface IDateTimeInvariantTextRenderer
{
    string Render(DateTimeInvariant dateTime, CultureInfo culture);
}
