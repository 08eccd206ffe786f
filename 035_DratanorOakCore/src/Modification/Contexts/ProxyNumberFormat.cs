/*
 * Adapts a composite number format to the INumberFormat interface by rendering values through the
 * number text renderer. Equality and hashing come from the wrapped format, so proxies of equal
 * formats are interchangeable as keys.
 */
using System;
using Dratanor.Data.Infrastructure;
using Dratanor.Data.Infrastructure.Primitives;
using Dratanor.Data.NumberFormatting;
using Dratanor.Data.TextRendering;

namespace Dratanor.Oak.Core.Modification.Contexts
{
    public sealed class ProxyNumberFormat : INumberFormat
    {

        public ProxyNumberFormat(ICompositeNumberFormat numberFormat)
        {
            // Null is rejected here, which lets Equals and GetHashCode use the wrapped format
            // without a null check.
            NumberFormat = numberFormat ?? throw new ArgumentNullException(nameof(numberFormat));
        }

        public ICompositeNumberFormat NumberFormat { get; }

        public override bool Equals(object obj)
        {
            return obj is ProxyNumberFormat format &&
                   NumberFormat.Equals(format.NumberFormat);
        }

        public override int GetHashCode()
        {
            return 612642299 + NumberFormat.GetHashCode();
        }

        /// <summary>
        /// The culture parameter is not used; the output is decided entirely by the wrapped
        /// composite format.
        /// </summary>
        public string ToString(double value, System.Globalization.CultureInfo culture)
        {
            return new NumberTextRenderer().Render(new Number(value, NumberFormat));
        }
    }
}
