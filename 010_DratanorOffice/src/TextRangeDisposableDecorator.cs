/*
 * Forwards every ITextRange member to an inner range and adds one step on Dispose: after disposing
 * the inner range, it calls NotifyDisposed on its owner, which in TextRange2 removes it from the
 * owner's list of sub-ranges. Sub-ranges obtained through it, for example from its indexer, are
 * registered with the inner range, not with the owner.
 */
using System;

namespace Dratanor.Office
{
    internal sealed class TextRangeDisposableDecorator : ITextRange, IDisposable
    {
        readonly ITextRange _inner;
        readonly IDisposableOwner _owner;

        public TextRangeDisposableDecorator(ITextRange inner, IDisposableOwner owner)
        {
            _inner = inner ?? throw new ArgumentNullException(nameof(inner));
            _owner = owner ?? throw new ArgumentNullException(nameof(owner));
        }

        public IFont Font => _inner.Font;

        public LanguageID LanguageID { get => _inner.LanguageID; set => _inner.LanguageID = value; }
        public int Length => _inner.Length;

        public IParagraphFormat ParagraphFormat => _inner.ParagraphFormat;
        public string Text { get => _inner.Text; set => _inner.Text = value; }

        /// <summary>
        /// The new range is owned by _inner and is disposed together with it, not with _owner.
        /// </summary>
        public ITextRange this[int from, int to] => _inner[from, to];

        public void Dispose()
        {
            // The inner range is disposed before the owner is told, so the owner only drops a
            // range that has already been released.
            _inner.Dispose();
            _owner.NotifyDisposed(this);
        }

        public ITextRange GetParagraph(int index)
        {
            return _inner.GetParagraph(index);
        }

        public ITextRange InsertAfter(string text)
        {
            return _inner.InsertAfter(text);
        }

        public void Select()
        {
            _inner.Select();
        }
    }
}
