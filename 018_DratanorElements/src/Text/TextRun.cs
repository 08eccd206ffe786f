/*
 * Holds an immutable run of text together with its font, colour, no-wrap flag and baseline
 * alignment. Its plain-text form is the text itself.
 */
using Dratanor.Library.Serializable.Typography;
using Grunt.Chromatics;
using System;

namespace Dratanor.Elements.Text
{
    public class TextRun : ITextInline
    {
        /// <summary>
        /// Allows wrapping and uses the default baseline alignment.
        /// </summary>
        public TextRun(string text, ImmutableFont font, Color fontColor) : this(text, font, fontColor, false, BaselineAlignment.Default)
        {

        }

        public TextRun(string text, ImmutableFont font, Color fontColor, bool preventWrapping, BaselineAlignment baselineAlignment)
        {
            // Only text and font are checked for null. The remaining values are stored as given.
            this.Text = text ?? throw new ArgumentNullException(nameof(text));
            this.Font = font ?? throw new ArgumentNullException(nameof(font));
            this.FontColor = fontColor;
            this.PreventWrapping = preventWrapping;
            this.BaselineAlignment = baselineAlignment;
        }

        public BaselineAlignment BaselineAlignment { get; }

        public Color FontColor { get; }

        public ImmutableFont Font { get; }

        public bool PreventWrapping { get; }

        public string Text { get; }

        public string ToPlainString() => Text;
    }
}
