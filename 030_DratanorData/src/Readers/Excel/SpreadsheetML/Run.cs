/*
 * Holds the text of one formatted character run in a cell together with its bold, italic,
 * underline, strikethrough, script and colour settings, all fixed at construction.
 */
using System;

namespace Dratanor.Data.Readers.Excel.SpreadsheetML
{
    /// <summary>
    /// Represents a formatting change for a range of characters in a cell.
    /// </summary>
    public sealed class Run
    {
        public Run(
            Boolean bold,
            Boolean italic,
            Boolean underline,
            Boolean strikethrough,
            Boolean superscript,
            Boolean subscript,
            String? color,
            String value)
        {
            this.Bold = bold;
            this.Italic = italic;
            this.Underline = underline;
            this.Strikethrough = strikethrough;
            this.Superscript = superscript;
            this.Subscript = subscript;
            this.Color = color;
            // Value must not be null, though an empty string is accepted; Color is optional and
            // may be null.
            this.Value = value ?? throw new ArgumentNullException(nameof(value));
        }

        public Boolean Bold { get; }
        public String? Color { get; }
        public Boolean Italic { get; }
        public Boolean Strikethrough { get; }
        public Boolean Subscript { get; }
        public Boolean Superscript { get; }
        public Boolean Underline { get; }
        public String Value { get; }
    }
}
