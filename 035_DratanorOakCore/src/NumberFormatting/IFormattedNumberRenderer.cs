/*
 * Contract that formats a number as a string under a given number format and culture.
 */
using Dratanor.Foundation;
using Dratanor.Oak.Core.Rendering;
using Dratanor.Oak.Core.SyntaxStructure;
using System.Globalization;

namespace Dratanor.Oak.Core.NumberFormatting;

public interface IFormattedNumberRenderer
{
    string Render(double value, INumberFormat numberFormat, CultureInfo culture);
}
