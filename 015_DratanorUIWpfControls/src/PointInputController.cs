using System;
using System.Globalization;
using Dratanor.Library.Serializable;

namespace Dratanor.UI.WpfControls
{
    /// <summary>
    /// A numeric input in points: steps and drags move the value by the settings' steps, typed text
    /// is read as a number with an optional "pt", and every result stays within the settings'
    /// limits. Text that is no number leaves the value as it was.
    /// </summary>
    public sealed class PointInputController : INumericInputController
    {
        private const string c_unit = "pt";
        private readonly PointInputSettings _settings;

        public PointInputController(PointInputSettings settings)
        {
            _settings = settings ?? throw new ArgumentNullException(nameof(settings));
        }

        public DoubleT DecreaseLarge(DoubleT initialValue) => Points(initialValue.Value - _settings.LargeStep);

        public DoubleT DecreaseSmall(DoubleT initialValue) => Points(initialValue.Value - _settings.Step);

        public DoubleT EvaluateDrag(DoubleT initialValue, double horizontalDistance, bool isLargeChange) =>
            Points(initialValue.Value + Math.Round(horizontalDistance) * (isLargeChange ? _settings.LargeStep : _settings.Step));

        public DoubleT EvaluateInput(string input, DoubleT initialValue, CultureInfo culture) =>
            TryParse(input, c_unit, culture, out double value) ? Points(value) : initialValue;

        public DoubleT IncreaseLarge(DoubleT initialValue) => Points(initialValue.Value + _settings.LargeStep);

        public DoubleT IncreaseSmall(DoubleT initialValue) => Points(initialValue.Value + _settings.Step);

        public string Print(DoubleT value, CultureInfo culture) => Print(value.Value, c_unit, culture);

        public TextSelection SelectText(string text, DoubleT value, CultureInfo culture) => SelectNumber(text);

        private DoubleT Points(double value) => new(Math.Clamp(value, _settings.Minimum, _settings.Maximum), DoubleTypeHint.Points);

        internal static string Print(double value, string unit, CultureInfo culture) =>
            value.ToString("0.##", culture) + " " + unit;

        /// <summary>
        /// Selects the number at the start of the text, without its unit, so typing replaces it.
        /// </summary>
        internal static TextSelection SelectNumber(string text)
        {
            int length = text.Length;
            while (length > 0 && !char.IsDigit(text[length - 1]))
                length--;
            return new TextSelection(0, length);
        }

        /// <summary>
        /// Reads a number in the culture's format, with or without the unit after it.
        /// </summary>
        internal static bool TryParse(string input, string unit, CultureInfo culture, out double value)
        {
            var text = (input ?? string.Empty).Trim();
            if (text.EndsWith(unit, StringComparison.OrdinalIgnoreCase))
                text = text.Substring(0, text.Length - unit.Length).TrimEnd();
            return double.TryParse(text, NumberStyles.Float, culture, out value) && !double.IsNaN(value) && !double.IsInfinity(value);
        }
    }
}
