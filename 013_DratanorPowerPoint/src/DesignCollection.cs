/*
 * Presents the COM designs collection it is given as an indexable, enumerable collection of Design
 * wrappers drawn from a ComSnapshotCollection. The snapshot reads the count and items through
 * GetCount and GetItem and wraps each design with WrapDesign. GetWrapped maps a COM design to its
 * wrapper, and OnColorSchemeChanged asks the snapshot to refresh. Dispose runs once on the guarded
 * thread, disposing the snapshot before releasing the COM collection.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Dratanor.Foundation;
using Dratanor.Office;
using Dratanor.Office.InteropServices;
using OP = Microsoft.Office.Interop.PowerPoint;
using Dratanor.PowerPoint.Internals;

namespace Dratanor.PowerPoint
{
    [SuppressMessage(
        "Microsoft.Design",
        "CA1063:ImplementIDisposableCorrectly",
        Justification = "Sealed class with no inheritance")]
    internal sealed class DesignCollection : IDesignCollection, System.IDisposable
    {
        private readonly OP.Designs _com_designs;
        private readonly IComRelease _comRelease;
        private readonly IDispatcherGuard _dispatcherGuard;
        private readonly IPresentationInternal _presentation;
        private readonly ComSnapshotCollection<OP.Design, Design> _snapshotCollection;
        private readonly InterlockedBoolean _isDisposed = new InterlockedBoolean(false);

        public DesignCollection(
            OP.Designs com_designs,
            IPresentationInternal presentation,
            IComRelease comRelease,
            IDispatcherGuard dispatcherGuard)
        {
            _com_designs = com_designs;
            _presentation = presentation;
            _comRelease = comRelease;
            _dispatcherGuard = dispatcherGuard;
            _snapshotCollection = new ComSnapshotCollection<OP.Design, Design>(
                WrapDesign,
                GetCount,
                GetItem);
        }

        /// <summary>
        /// Reads the live COM count directly rather than going through the snapshot collection.
        /// </summary>
        public int Count
        {
            get
            {
                try
                {
                    return _com_designs.Count;
                }
                catch (System.Exception ex)
                {
                    throw ExceptionWrapper.WrapException(ex);
                }
            }
        }

        /// <summary>
        /// The index is passed unchanged to the snapshot and, through GetItem, to the COM
        /// collection. Any exception raised is rethrown through ExceptionWrapper.
        /// </summary>
        public IDesign this[int index]
        {
            get
            {
                try
                {
                    return _snapshotCollection.GetByIndex(index);
                }
                catch (System.Exception ex)
                {
                    throw ExceptionWrapper.WrapException(ex);
                }
            }
        }

        int GetCount()
        {
            return _com_designs.Count;
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        OP.Design GetItem(int index)
        {
            // Uses the COM indexer, passing the index unchanged in whatever base the COM
            // collection uses.
            return _com_designs[index];
        }

        /// <summary>
        /// Every design wrapper shares this collection's presentation, release helper and thread
        /// guard.
        /// </summary>
        Design WrapDesign(OP.Design com_design)
        {
            return new Design(
                com_design,
                _presentation,
                _comRelease,
                _dispatcherGuard);
        }

        public void Dispose()
        {
            _dispatcherGuard.CheckDispatcher();
            if (_isDisposed.CompareExchangeTo(true))
            {
                return;
            }

            _snapshotCollection.Dispose();
            _comRelease.IfComObjectThenRelease(_com_designs);
        }

        /// <summary>
        /// Internal path that returns the concrete Design with no exception wrapping.
        /// </summary>
        internal Design GetByIndex(int index)
        {
            return _snapshotCollection.GetByIndex(index);
        }

        public IEnumerator<IDesign> GetEnumerator()
        {
            return _snapshotCollection.GetEnumerator();
        }

        /// <summary>
        /// The snapshot decides whether it keeps com_design. When captured is false, the caller
        /// still owns the COM reference and must release it.
        /// </summary>
        internal Design GetWrapped(
            OP.Design com_design,
            out bool captured)
        {
            return _snapshotCollection.GetWrapped(com_design, out captured);
        }

        /// <summary>
        /// Only asks the snapshot to refresh through UpdateSnapshot; it neither reads colours nor
        /// touches any Design wrapper directly.
        /// </summary>
        internal void OnColorSchemeChanged()
        {
            _snapshotCollection.UpdateSnapshot();
        }
    }
}
