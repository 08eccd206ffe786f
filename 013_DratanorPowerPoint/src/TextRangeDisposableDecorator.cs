/*
 * Wraps an ITextRange so that disposing it also tells its owner, which lets the owning TextRange2
 * stop tracking it. Every other member forwards to the inner range unchanged.
 */
using System;
using Dratanor.Office;

namespace Dratanor.PowerPoint
{
    internal sealed class TextRangeDisposableDecorator : ITextRange
    {
        private readonly ITextRange _inner;
        private readonly IDisposableOwner _owner;

        public TextRangeDisposableDecorator(ITextRange inner, IDisposableOwner owner)
        {
            _inner = inner ?? throw new ArgumentNullException(nameof(inner));
            _owner = owner ?? throw new ArgumentNullException(nameof(owner));
        }

        public IFont Font => _inner.Font;

        public LanguageID LanguageID
        {
            get => _inner.LanguageID;
            set => _inner.LanguageID = value;
        }

        public int Length => _inner.Length;

        public IParagraphFormat ParagraphFormat => _inner.ParagraphFormat;

        public string Text
        {
            get => _inner.Text;
            set => _inner.Text = value;
        }

        /// <summary>
        /// A child range made through this forwarder is created and tracked by the inner range, not
        /// by this decorator's owner.
        /// </summary>
        public ITextRange this[int from, int to] => _inner[from, to];

        /// <summary>
        /// Disposes the inner range first and then notifies the owner. A repeated call notifies
        /// again; with TextRange2 as the owner, that second removal finds nothing in the list and
        /// changes nothing.
        /// </summary>
        public void Dispose()
        {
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
