using System;
using System.Globalization;
using Dratanor.Library.Serializable;

namespace Dratanor.UI.WpfControls
{
    /// <summary>
    /// A numeric input that takes either points or a percentage. A value with a proportion hint is a
    /// percentage (1.5 is shown as 150 %) and steps within the percentage settings; any other value
    /// is in points. Typed text with "%" becomes a percentage, with "pt" points, and without a unit
    /// keeps the kind of the value it replaces; text that is no number leaves the value as it was.
    /// </summary>
    public sealed class PointPercentageInputController : INumericInputController
    {
        private const string c_percentageUnit = "%";
        private const string c_pointUnit = "pt";
        private readonly PercentageInputSettings _percentageSettings;
        private readonly PointInputController _pointController;

        public PointPercentageInputController(PointInputSettings pointSettings, PercentageInputSettings percentageSettings)
        {
            _pointController = new PointInputController(pointSettings);
            _percentageSettings = percentageSettings ?? throw new ArgumentNullException(nameof(percentageSettings));
        }

        public DoubleT DecreaseLarge(DoubleT initialValue) =>
            IsPercentage(initialValue) ? Percentage(initialValue.Value - _percentageSettings.LargeStep) : _pointController.DecreaseLarge(initialValue);

        public DoubleT DecreaseSmall(DoubleT initialValue) =>
            IsPercentage(initialValue) ? Percentage(initialValue.Value - _percentageSettings.Step) : _pointController.DecreaseSmall(initialValue);

        public DoubleT EvaluateDrag(DoubleT initialValue, double horizontalDistance, bool isLargeChange) =>
            IsPercentage(initialValue)
                ? Percentage(initialValue.Value + Math.Round(horizontalDistance) * (isLargeChange ? _percentageSettings.LargeStep : _percentageSettings.Step))
                : _pointController.EvaluateDrag(initialValue, horizontalDistance, isLargeChange);

        public DoubleT EvaluateInput(string input, DoubleT initialValue, CultureInfo culture)
        {
            var text = (input ?? string.Empty).Trim();
            bool isPercentage = text.EndsWith(c_percentageUnit, StringComparison.Ordinal)
                || (!text.EndsWith(c_pointUnit, StringComparison.OrdinalIgnoreCase) && IsPercentage(initialValue));
            if (!isPercentage)
                return _pointController.EvaluateInput(text, initialValue, culture);
            return PointInputController.TryParse(text, c_percentageUnit, culture, out double percent) ? Percentage(percent / 100.0) : initialValue;
        }

        public DoubleT IncreaseLarge(DoubleT initialValue) =>
            IsPercentage(initialValue) ? Percentage(initialValue.Value + _percentageSettings.LargeStep) : _pointController.IncreaseLarge(initialValue);

        public DoubleT IncreaseSmall(DoubleT initialValue) =>
            IsPercentage(initialValue) ? Percentage(initialValue.Value + _percentageSettings.Step) : _pointController.IncreaseSmall(initialValue);

        public string Print(DoubleT value, CultureInfo culture) =>
            IsPercentage(value) ? PointInputController.Print(value.Value * 100.0, c_percentageUnit, culture) : _pointController.Print(value, culture);

        public TextSelection SelectText(string text, DoubleT value, CultureInfo culture) => PointInputController.SelectNumber(text);

        private static bool IsPercentage(DoubleT value) => value.TypeHint == DoubleTypeHint.Proportion;

        private DoubleT Percentage(double proportion) =>
            new(Math.Clamp(proportion, _percentageSettings.Minimum, _percentageSettings.Maximum), DoubleTypeHint.Proportion);
    }
}
