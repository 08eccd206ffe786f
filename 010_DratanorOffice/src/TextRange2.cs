/*
 * Wraps an Office text range as ITextRange and owns every COM object reached through it. Font and
 * ParagraphFormat are created lazily on first access and cached. Each sub-range from the indexer,
 * GetParagraph or InsertAfter is wrapped in a new TextRange2, placed behind a
 * TextRangeDisposableDecorator that points back here, and kept in a list. Disposing a decorator
 * disposes its range and removes it from that list through NotifyDisposed. Disposing this range
 * releases its COM object, both lazy wrappers and every sub-range still in the list.
 */
using Dratanor.Foundation;
using Dratanor.Office.Exceptions;
using Dratanor.Office.InteropServices;
using Microsoft.Office.Core;
using System;
using System.Collections.Generic;

namespace Dratanor.Office
{
    internal class TextRange2 : ITextRange, IDisposable, IDisposableOwner
    {
        readonly Microsoft.Office.Core.TextRange2 _com_textRange;
        readonly IComRelease _comRelease;
        /// <summary>
        /// Sub-ranges that are still alive. They are disposed together with this range, and each
        /// one removes itself earlier if it is disposed on its own.
        /// </summary>
        readonly List<IDisposable> _detachedCharacterRanges;
        readonly IDispatcherGuard _dispatcherGuard;
        /// <summary>
        /// Built from _com_textRange.Font on the first GetValue call and disposed together with
        /// this range. _paragraphFormat works the same way for ParagraphFormat.
        /// </summary>
        readonly LazyDisposableComObject<Microsoft.Office.Core.Font2, Font2> _font;
        readonly LazyDisposableComObject<Microsoft.Office.Core.ParagraphFormat2, ParagraphFormat2> _paragraphFormat;
        readonly InterlockedBoolean _isDisposed = new InterlockedBoolean(false);

        public TextRange2(Microsoft.Office.Core.TextRange2 com_textRange, IComRelease comRelease, IDispatcherGuard dispatcherGuard)
        {
            _com_textRange = com_textRange ?? throw new ArgumentNullException(nameof(com_textRange));
            _comRelease = comRelease;
            _dispatcherGuard = dispatcherGuard;

            _font = new LazyDisposableComObject<global::Microsoft.Office.Core.Font2, Font2>(
                () => _com_textRange.Font,
                font2 => new Office.Font2(font2, comRelease, dispatcherGuard),
                dispatcherGuard);

            _paragraphFormat = new LazyDisposableComObject<Microsoft.Office.Core.ParagraphFormat2, Dratanor.Office.ParagraphFormat2>(
                () => _com_textRange.ParagraphFormat,
                pf => new ParagraphFormat2(pf, _comRelease, _dispatcherGuard),
                dispatcherGuard);

            _detachedCharacterRanges = new List<IDisposable>();
        }

        public IFont Font
        {
            get
            {
                try
                {
                    // An InvalidObjectException disposes this whole range, and everything it owns,
                    // before it is rethrown unchanged. Other exceptions pass through without
                    // ExceptionWrapper.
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
                    return (LanguageID)_com_textRange.LanguageID;
                }
                catch (Exception ex)
                {
                    throw ExceptionWrapper.WrapException(ex);
                }
            }
            set
            {
                try
                {
                    _com_textRange.LanguageID = (MsoLanguageID)value;
                }
                catch (Exception ex)
                {
                    throw ExceptionWrapper.WrapException(ex);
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
                catch (Exception ex)
                {
                    throw ExceptionWrapper.WrapException(ex);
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
                catch (Exception ex)
                {
                    throw ExceptionWrapper.WrapException(ex);
                }
            }
            set
            {
                try
                {
                    _com_textRange.Text = value;
                }
                catch (Exception ex)
                {
                    throw ExceptionWrapper.WrapException(ex);
                }
            }
        }

        public ITextRange this[int from, int to]
        {
            get
            {
                try
                {
                    Microsoft.Office.Core.TextRange2 com_inner = null;
                    TextRangeDisposableDecorator w;
                    bool added = false;
                    try
                    {
                        // The Office call takes a start and a length, so the inclusive pair is
                        // converted. For example, from 3 and to 5 give start 3 and length 5 - 3 +
                        // 1 = 3.
                        com_inner = _com_textRange.get_Characters(from, to - from + 1);
                        var t = new TextRange2(com_inner, _comRelease, _dispatcherGuard);
                        w = new TextRangeDisposableDecorator(t, this);
                        _detachedCharacterRanges.Add(w);
                        added = true;
                    }
                    finally
                    {
                        // Until the decorator is in the list, nothing owns the COM range. If
                        // building the wrapper or adding it throws, the range is released here;
                        // once it has been added, the list owns it.
                        if (!added)
                            _comRelease.IfComObjectThenRelease(com_inner);
                    }
                    // This line is reached only when the try block completed, so w is always
                    // assigned here.
                    return w;
                }
                catch (Exception ex)
                {
                    throw ExceptionWrapper.WrapException(ex);
                }
            }
        }

        void IDisposableOwner.NotifyDisposed(IDisposable child)
        {
            // During Dispose, each child decorator calls back here while the foreach below is
            // still enumerating the list. Returning early once disposed keeps Remove from changing
            // the list mid-enumeration, which List would reject with an InvalidOperationException.
            if (_isDisposed.Value)
                return;

            _detachedCharacterRanges.Remove(child);
        }

        public void Dispose()
        {
            _dispatcherGuard.CheckDispatcher();

            if (_isDisposed.CompareExchangeTo(true))
                return;

            // This range's own COM object is released first, then the lazy Font and
            // ParagraphFormat wrappers, then every registered sub-range.
            _comRelease.IfComObjectThenRelease(_com_textRange);
            _font.Dispose();
            _paragraphFormat.Dispose();

            foreach (var cr in _detachedCharacterRanges)
            {
                cr.Dispose();
            }
        }

        public ITextRange GetParagraph(int index)
        {
            try
            {
                var character = _com_textRange[index, -1]; //indices start at 1, -1 means up until the end.
                // The paragraph range is registered as a child like any other sub-range, so it is
                // disposed together with this range.
                var _new = new TextRange2(character, _comRelease, _dispatcherGuard);
                var disposable = new TextRangeDisposableDecorator(_new, this);
                _detachedCharacterRanges.Add(disposable);
                return disposable;
            }
            catch (Exception ex)
            {
                throw ExceptionWrapper.WrapException(ex);
            }
        }

        public ITextRange InsertAfter(string text)
        {
            try
            {
                Microsoft.Office.Core.TextRange2 _new = null;
                TextRangeDisposableDecorator disposable;
                bool added = false;
                try
                {
                    // InsertAfter returns the inserted text as its own range. It is wrapped and
                    // registered like the indexer's result, with the same release if registration
                    // fails.
                    _new = _com_textRange.InsertAfter(text);
                    var range = new TextRange2(_new, _comRelease, _dispatcherGuard);
                    disposable = new TextRangeDisposableDecorator(range, this);
                    _detachedCharacterRanges.Add(disposable);
                    added = true;
                }
                finally
                {
                    if (!added)
                        _comRelease.IfComObjectThenRelease(_new);
                }
                return disposable;
            }
            catch (Exception ex)
            {
                throw ExceptionWrapper.WrapException(ex);
            }
        }

        public void Select()
        {
            try
            {
                _com_textRange.Select();
            }
            catch (Exception ex)
            {
                throw ExceptionWrapper.WrapException(ex);
            }
        }
    }
}
