/*
 * Holds one stretch of text with its formatting flags and color as an immutable value; the
 * constructor sets every property once, and IRun exposes them read-only.
 */
using System;

namespace Dratanor.SpreadsheetML
{
    public sealed class Run : IRun
    {
        public Run (bool bold, bool italic, bool underline, bool strikethrough, bool superscript, bool subscript, string color, string value)
        {
            Bold = bold;
            Italic = italic;
            Underline = underline;
            Strikethrough = strikethrough;
            Superscript = superscript;
            Subscript = subscript;
            Color = color;
            // Only the text is checked for null, so an empty string passes and a null Color is
            // stored as it is.
            Value = value ?? throw new ArgumentNullException (nameof (value));
        }

        public bool Bold { get; }

        public string Color { get; }

        public bool Italic { get; }

        public bool Strikethrough { get; }

        public bool Subscript { get; }

        public bool Superscript { get; }

        public bool Underline { get; }

        public string Value { get; }
    }

    /// <summary>
    /// Read-only view of a run's formatting and text, implemented by Run.
    /// </summary>
    public interface IRun
    {
        bool Bold { get; }

        string Color { get; }

        bool Italic { get; }

        bool Strikethrough { get; }

        bool Subscript { get; }

        bool Superscript { get; }

        bool Underline { get; }

        string Value { get; }
    }
}
