/*
 * One line fragment of a Paragraph, in which a vertical tab may appear only as the last character,
 * and that tab sets EndsWithSoftReturn. "ab\v" is accepted and "a\vb" throws ArgumentException; a
 * lone "\v" passes because the check needs a length above one.
 */
using System;

namespace Dratanor.Library.Representations
{
    public class Substring
    {
        public string Content { get; }

        public bool EndsWithSoftReturn { get; }

        public int Length => Content.Length;

        public Substring(string text)
        {
            Content = text;
            EndsWithSoftReturn = Content.Length >= 1 && Content.Substring(Content.Length - 1).Equals("\v");

            if (Content.Length > 1 && Content.Substring(0, Content.Length - 1).Contains("\v"))
            {
                throw new ArgumentException("Tried to to create a substring that itself contained substrings. Substrings should not contain separators");
            }
        }

        public override string ToString()
        {
            return Content;
        }
    }
}
