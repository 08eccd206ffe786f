/*
 * Wraps an Excel-style number format string as a named preset. The string is parsed once, in the
 * constructor, against the current culture. Decimals, prefix, postfix and scale are read from the
 * format section chosen for the value 1, and the separators come from the culture. Presets are
 * compared by their raw format string, not by the parsed result.
 */
using Dratanor.Data.NumberFormatting;
using Dratanor.Data.Parsing;
using Dratanor.Foundation;
using Dratanor.Library.Meta;
using Dratanor.Library.Serializable.References;
using System;
using System.Globalization;

namespace Dratanor.Oak.Core
{
    public sealed class NumberFormatPreset
    {
        public NumberFormatPreset(
            Key id,
            string name,
            AbstractIcons icon,
            string category,
            string format)
        {
            this.ID = id;
            this.Name = name;
            this._format = format;
            this.Category = category;

            this.Icon = icon;

            // Parsing happens here in the constructor, so every derived property below is computed
            // once and reflects the culture that is current when the preset is built, not when it
            // is used later.
            var excelNumberFormat = s_numberFormatParser.Parse(_format);
            this.NumberFormat = ExcelNumberFormatConverter.CreateFromExcelFormat(excelNumberFormat, NumberFormatLocalizationInfo.FromCulture(CultureInfo.CurrentCulture));
            // This picks the section that applies to the positive value 1. Decimals, Prefix,
            // Postfix and Magnitude all come from it, so any different decorators in the sections
            // for negatives or zero are not reflected in those properties.
            _firstNumberFormat = this.NumberFormat.GetFormat(1D);

            this.Decimals = _firstNumberFormat.GetDecimals();

            var (prefix, postfix) = _firstNumberFormat.GetDecorators(NumberFormat.LocalizationInfo);
            this.Prefix = prefix;
            this.Postfix = postfix;

            this.DecimalPoint = NumberFormat.LocalizationInfo.DecimalSeparator;
            this.GroupSeparator = NumberFormat.LocalizationInfo.GroupSeparator;

            this.Magnitude = _firstNumberFormat.Scale;
        }

        public string Category { get; }

        public string DecimalPoint { get; }

        public int Decimals { get; }

        public Maybe<string> GroupSeparator { get; }

        public AbstractIcons Icon { get; }

        public Key ID { get; }

        public int Magnitude { get; }

        public string Name { get; }

        public ICompositeNumberFormat NumberFormat { get; }

        public string Postfix { get; }

        public string Prefix { get; }

        /// <summary>
        /// Delegates to the string overload on the other preset, so this is an exact,
        /// case-sensitive comparison of the two raw format strings. Presets with different IDs or
        /// names but the same format count as the same.
        /// </summary>
        public bool IsFormatSame(NumberFormatPreset preset)
        {
            if (preset == null)
            {
                throw new ArgumentNullException(nameof(preset));
            }

            return preset.IsFormatSame(this._format);
        }

        public bool IsFormatSame(string formatString)
        {
            return _format.Equals(formatString);
        }

        private readonly NumberFormatSection _firstNumberFormat;
        private readonly string _format;
        private static readonly ExcelNumberFormatParser s_numberFormatParser = new ExcelNumberFormatParser();
    }
}
