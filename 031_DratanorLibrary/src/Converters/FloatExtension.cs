using System;
using System.Windows.Markup;

namespace Dratanor.Library.Converters
{
    /// <summary>
    /// Provides a class which allows a float value to be specified explicitly in
    /// XAML without conversions.
    /// </summary>
    public sealed class FloatExtension : MarkupExtension
    {
        /// <summary>
        /// Lets XAML supply a float directly, where a plain literal would otherwise arrive as a
        /// string or a double.
        /// </summary>
        public FloatExtension(float value)
        {
            this.Value = value;
        }

        public float Value { get; set; }

        public override object ProvideValue(IServiceProvider sp)
        {
            // Returns the boxed float, so bindings receive a float rather than a string.
            return this.Value;
        }
    }
}
