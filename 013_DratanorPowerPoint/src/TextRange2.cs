/*
 * Wraps an Office TextRange2 and hands out further text ranges for character spans, paragraphs and
 * inserted text. Each range it creates is a new TextRange2 inside a TextRangeDisposableDecorator,
 * which is added to _detachedCharacterRanges. Disposing the decorator calls back through
 * IDisposableOwner.NotifyDisposed to drop it from that list, and disposing this range disposes
 * every decorator still listed. Font and paragraph-format wrappers come from
 * LazyDisposableComObject instances and are disposed along with the range.
 */
using System;
using System.Collections.Generic;
using Dratanor.Foundation;
using Dratanor.Office;
using Dratanor.Office.Exceptions;
using Dratanor.Office.InteropServices;
using Microsoft.Office.Core;

namespace Dratanor.PowerPoint
{
    internal class TextRange2 : ITextRange, IDisposableOwner
    {
        private readonly Microsoft.Office.Core.TextRange2 _com_textRange;
        /// <summary>
        /// Holds the decorators created by the indexer, GetParagraph and InsertAfter until they are
        /// disposed or until this range is.
        /// </summary>
        private readonly List<IDisposable> _detachedCharacterRanges;
        private readonly LazyDisposableComObject<Microsoft.Office.Core.Font2, Font2> _font;
        private readonly LazyDisposableComObject<Microsoft.Office.Core.ParagraphFormat2, ParagraphFormat2> _paragraphFormat;
        private readonly ISharedServices _services;
        private readonly InterlockedBoolean _isDisposed = new InterlockedBoolean(false);
        /// <summary>
        /// The factory lambdas close over this instance's fields, so Font2 and ParagraphFormat2 are
        /// built from this range's COM object and share the same services.
        /// </summary>
        public TextRange2(Microsoft.Office.Core.TextRange2 com_textRange, ISharedServices services)
        {
            _com_textRange = com_textRange ?? throw new ArgumentNullException(nameof(com_textRange));
            _services = services ?? throw new ArgumentNullException(nameof(services));
            _font = new LazyDisposableComObject<Microsoft.Office.Core.Font2, Font2>(
                () => _com_textRange.Font,
                n => new Font2(n, _services),
                services.DispatcherGuard);
            _paragraphFormat = new LazyDisposableComObject<Microsoft.Office.Core.ParagraphFormat2, ParagraphFormat2>(
                () => _com_textRange.ParagraphFormat,
                n => new ParagraphFormat2(n, _services),
                services.DispatcherGuard);
            _detachedCharacterRanges = new List<IDisposable>();
        }

        public IFont Font
        {
            get
            {
                try
                {
                    return _font.GetValue();
                }
                catch (InvalidObjectException)
                {
                    Dispose();
                    throw;
                }
            }
        }

        public LanguageID LanguageID
        {
            get
            {
                try
                {
                    // LanguageID crosses to and from MsoLanguageID by numeric cast, so the two
                    // enums must keep identical values.
                    return (LanguageID) _com_textRange.LanguageID;
                }
                catch (Exception e)
                {
                    throw ExceptionWrapper.WrapException(e);
                }
            }
            set
            {
                try
                {
                    _com_textRange.LanguageID = (MsoLanguageID) value;
                }
                catch (Exception e)
                {
                    throw ExceptionWrapper.WrapException(e);
                }
            }
        }

        public int Length
        {
            get
            {
                try
                {
                    return _com_textRange.Length;
                }
                catch (Exception e)
                {
                    throw ExceptionWrapper.WrapException(e);
                }
            }
        }

        public IParagraphFormat ParagraphFormat
        {
            get
            {
                try
                {
                    return _paragraphFormat.GetValue();
                }
                catch (InvalidObjectException)
                {
                    Dispose();
                    throw;
                }
            }
        }

        public string Text
        {
            get
            {

                try
                {
                    return _com_textRange.Text;
                }
                catch (Exception e)
                {
                    throw ExceptionWrapper.WrapException(e);
                }
            }
            set
            {
                try
                {
                    _com_textRange.Text = value;
                }
                catch (Exception e)
                {
                    throw ExceptionWrapper.WrapException(e);
                }
            }
        }

        public ITextRange this[int from, int to]
        {
            get
            {
                try
                {
                    // wrapped records whether ownership of the new COM range has passed to a
                    // wrapper. Until it has, the finally block releases that range, so a failure
                    // while building or tracking the wrapper does not leak the COM reference.
                    bool wrapped = false;
                    Microsoft.Office.Core.TextRange2 com_textRange2 = null;
                    try
                    {
                        // to is inclusive, because the COM call takes a start and a length: from 2
                        // to 5 asks for 5 - 2 + 1 = 4 characters starting at 2.
                        com_textRange2 = _com_textRange.Characters[from, to - from + 1];
                        var disposableDecorator = new TextRangeDisposableDecorator(new TextRange2( com_textRange2, _services),this);
                        // Tracked so this range can dispose the child if the caller never does;
                        // the decorator removes itself from the list again when it is disposed.
                        _detachedCharacterRanges.Add(disposableDecorator);
                        wrapped = true;
                        return disposableDecorator;
                    }
                    finally
                    {
                        if (!wrapped)
                        {
                            Marshal.IfComObjectThenRelease(com_textRange2);
                        }
                    }
                }
                catch (Exception e)
                {
                    throw ExceptionWrapper.WrapException(e);
                }
            }
        }

        /// <summary>
        /// Called by a decorator from its Dispose. Once this range is disposed, the list is left
        /// untouched, which keeps the foreach in Dispose from seeing the list change while it
        /// disposes each child.
        /// </summary>
        void IDisposableOwner.NotifyDisposed(IDisposable child)
        {
            if (_isDisposed.Value)
            {
                return;
            }
            _detachedCharacterRanges.Remove(child);
        }

        public void Dispose()
        {
            _services.DispatcherGuard.CheckDispatcher();

            // Only the first call that gets past the guard goes on to release anything.
            if (_isDisposed.CompareExchangeTo(true))
            {
                return;
            }

            Marshal.IfComObjectThenRelease(_com_textRange);
            _font.Dispose();
            _paragraphFormat.Dispose();
            // The flag is already set here, so each child's call back into NotifyDisposed returns
            // without removing anything, and the enumeration stays valid.
            foreach (var disposable in _detachedCharacterRanges)
            {
                disposable.Dispose();
            }
        }

        public ITextRange GetParagraph(int index)
        {
            try
            {
                bool wrapped = false;
                Microsoft.Office.Core.TextRange2 com_textRange2 = null;
                try
                {
                    // Passes index as the start argument and -1 as the second argument to
                    // Paragraphs; the result is wrapped and tracked exactly as in the character
                    // indexer.
                    com_textRange2 = _com_textRange.Paragraphs[index, -1];
                    var disposableDecorator = new TextRangeDisposableDecorator(new TextRange2(com_textRange2, _services),this);
                    _detachedCharacterRanges.Add(disposableDecorator);
                    wrapped = true;
                    return disposableDecorator;
                }
                finally
                {
                    if (!wrapped)
                    {
                        Marshal.IfComObjectThenRelease(com_textRange2);
                    }
                }
            }
            catch (Exception e)
            {
                throw ExceptionWrapper.WrapException(e);
            }
        }

        public ITextRange InsertAfter(string text)
        {
            try
            {
                bool wrapped = false;
                Microsoft.Office.Core.TextRange2 com_textRange2 = null;
                try
                {
                    // The range that COM returns for the inserted text is wrapped and tracked like
                    // the other child ranges.
                    com_textRange2 = _com_textRange.InsertAfter(text);
                    var disposableDecorator = new TextRangeDisposableDecorator(new TextRange2(com_textRange2, _services),this);
                    _detachedCharacterRanges.Add(disposableDecorator);
                    wrapped = true;
                    return disposableDecorator;
                }
                finally
                {
                    if (!wrapped)
                    {
                        Marshal.IfComObjectThenRelease(com_textRange2);
                    }
                }
            }
            catch (Exception e)
            {
                throw ExceptionWrapper.WrapException(e);
            }
        }

        public void Select()
        {
            try
            {
                // Selects the range through COM, and any failure is wrapped.
                _com_textRange.Select();
            }
            catch (Exception e)
            {
                throw ExceptionWrapper.WrapException(e);
            }
        }
    }
}
