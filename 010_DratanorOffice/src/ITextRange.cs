using System;

namespace Dratanor.Office
{
    /// <summary>
    /// A run of text in a text frame, with its font and paragraph format.
    /// </summary>
    public interface ITextRange : IDisposable
    {
        IFont Font { get; }

        LanguageID LanguageID { get; set; }

        int Length { get; }

        IParagraphFormat ParagraphFormat { get; }

        string Text { get; set; }

        /// <summary>
        /// The characters from <paramref name="from"/> to <paramref name="to"/>.
        /// </summary>
        ITextRange this[int from, int to] { get; }

        ITextRange GetParagraph(int index);

        ITextRange InsertAfter(string text);

        void Select();
    }
}
