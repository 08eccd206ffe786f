/*
 * Adapts a composite number format to INumberFormat. ToString wraps the value in a Number with
 * that format and renders it, so the culture argument has no effect.
 */
using Dratanor.Data.Infrastructure;
using Dratanor.Data.Infrastructure.Primitives;
using Dratanor.Data.NumberFormatting;

namespace Dratanor.Oak.Core.SyntaxStructure {
    public sealed record ProxyNumberFormat(ICompositeNumberFormat NumberFormat) : INumberFormat
    {
        public string ToString(double value, System.Globalization.CultureInfo culture)
        {
            return Dratanor.Data.TextRendering.NumberTextRenderer.Render(new Number(value, NumberFormat));
        }
    }
}
