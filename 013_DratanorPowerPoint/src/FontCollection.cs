/*
 * Presents a COM Fonts collection as Font wrappers through a ComSnapshotCollection given WrapFont,
 * GetCount and GetItem. Count reads the COM collection directly, while the indexer, GetByIndex,
 * enumeration and GetWrapped go through the snapshot collection. The public indexer rethrows
 * failures through ExceptionWrapper.WrapException, while the internal GetByIndex passes them on as
 * thrown. Dispose releases the COM Fonts object and then disposes the snapshot collection.
 */
using Dratanor.Foundation;
using Dratanor.Office;
using Dratanor.Office.InteropServices;
using System;
using System.Collections;
using System.Collections.Generic;

namespace Dratanor.PowerPoint
{
    internal sealed class FontCollection : IFontCollection, IDisposable
    {
        private readonly Microsoft.Office.Interop.PowerPoint.Fonts _com_fonts;
        private readonly IComRelease _comRelease;
        private readonly IDispatcherGuard _dispatcherGuard;
        private readonly InterlockedBoolean _isDisposed = new InterlockedBoolean(false);
        private readonly ComSnapshotCollection<Microsoft.Office.Interop.PowerPoint.Font, Font> _snapshotCollection;

        public FontCollection(
            Microsoft.Office.Interop.PowerPoint.Fonts com_fonts,
            IComRelease comRelease,
            IDispatcherGuard dispatcherGuard)
        {
            _com_fonts = com_fonts;
            _comRelease = comRelease;
            _dispatcherGuard = dispatcherGuard;

            _snapshotCollection = new ComSnapshotCollection<Microsoft.Office.Interop.PowerPoint.Font, Font>(
                WrapFont,
                GetCount,
                GetItem);
        }

        /// <inheritdoc />
        public int Count
        {
            get
            {
                try
                {
                    return _com_fonts.Count;
                }
                catch (Exception e)
                {
                    throw ExceptionWrapper.WrapException(e);
                }
            }
        }

        /// <inheritdoc />
        public IFont this[int index]
        {
            get
            {
                try
                {
                    return _snapshotCollection.GetByIndex(index);
                }
                catch (Exception e)
                {
                    throw ExceptionWrapper.WrapException(e);
                }
            }
        }

        /// <summary>
        /// Supplies the count to the snapshot collection; it has no exception wrapping, so a COM
        /// failure here reaches whatever called into the snapshot collection.
        /// </summary>
        private int GetCount()
        {
            return _com_fonts.Count;
        }

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        private Microsoft.Office.Interop.PowerPoint.Font GetItem(int index)
        {
            return _com_fonts[index];
        }

        /// <summary>
        /// Each Font wrapper gets this collection's release and dispatcher helpers, and Font's
        /// constructor throws ArgumentNullException if GetItem yields null.
        /// </summary>
        private Font WrapFont(Microsoft.Office.Interop.PowerPoint.Font com_font)
        {
            return new Font(com_font, _comRelease, _dispatcherGuard);
        }

        /// <summary>
        /// If you want to guarantee success you MUST call this method from the thread service owner thread (the thread on which Service::Initialize was called).
        /// </summary>
        public void Dispose()
        {
            _dispatcherGuard.CheckDispatcher();

            if (_isDisposed.CompareExchangeTo(true))
                return;

            _comRelease.IfComObjectThenRelease(_com_fonts);
            _snapshotCollection.Dispose();
        }

        /// <summary>
        /// Internal lookup that returns the concrete Font type, without the exception wrapping the
        /// public indexer adds.
        /// </summary>
        internal Font GetByIndex(int index)
        {
            return _snapshotCollection.GetByIndex(index);
        }

        public IEnumerator<IFont> GetEnumerator()
        {
            return _snapshotCollection.GetEnumerator();
        }

        /// <summary>
        /// When captured is false the collection did not keep com_font, and the caller must release
        /// it.
        /// </summary>
        internal Font GetWrapped(
            Microsoft.Office.Interop.PowerPoint.Font com_font,
            out bool captured)
        {
            return _snapshotCollection.GetWrapped(com_font, out captured);
        }
    }
}
