/*
 * Represents an inline line break whose plain-text form is the platform newline sequence.
 */
using System;

namespace Dratanor.Elements.Text
{
    public class TextLineBreak : ITextInline
    {
        public string ToPlainString() => Environment.NewLine;
    }
}
