/*
 * Presents the custom layouts it is given as an indexable, enumerable collection of CustomLayout
 * wrappers. The wrappers come from a ComSnapshotCollection fed by three callbacks: GetCount and
 * GetItem read the COM collection, and WrapCustomLayout builds each wrapper with the presentation,
 * design, release helper and thread guard held here. Dispose runs once on the guarded thread and
 * disposes the snapshot collection before releasing the COM collection.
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
    internal sealed class CustomLayoutCollection :
        ICustomLayoutCollection, System.IDisposable
    {
        private readonly OP.CustomLayouts _com_customLayouts;
        private readonly IComRelease _comRelease;
        private readonly Design _design;
        private readonly IDispatcherGuard _dispatcherGuard;
        private readonly IPresentationInternal _presentation;
        private readonly ComSnapshotCollection<OP.CustomLayout, CustomLayout> _snapshotCollection;
        private readonly InterlockedBoolean _isDisposed = new InterlockedBoolean(false);

        public CustomLayoutCollection(
            OP.CustomLayouts com_customLayouts,
            IPresentationInternal presentation,
            Design design,
            IComRelease comRelease,
            IDispatcherGuard dispatcherGuard)
        {
            _com_customLayouts = com_customLayouts;
            _presentation = presentation;
            _design = design;
            _comRelease = comRelease;
            _dispatcherGuard = dispatcherGuard;
            _snapshotCollection = new ComSnapshotCollection<OP.CustomLayout, CustomLayout>(
                WrapCustomLayout,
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
                    return _com_customLayouts.Count;
                }
                catch (System.Exception ex)
                {
                    throw ExceptionWrapper.WrapException(ex);
                }
            }
        }

        /// <summary>
        /// The index goes unchanged to the snapshot and, through GetItem, to the COM collection. No
        /// range check is done here, so any exception raised on the way is rethrown through
        /// ExceptionWrapper.
        /// </summary>
        public ICustomLayout this[int index]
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

        /// <summary>
        /// This snapshot callback does no exception wrapping of its own; the public indexer wraps
        /// failures that pass through it.
        /// </summary>
        int GetCount()
        {
            return _com_customLayouts.Count;
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        /// <summary>
        /// The snapshot uses this callback to fetch one COM layout. The reference it returns is
        /// handed to WrapCustomLayout, and that wrapper's Dispose releases it.
        /// </summary>
        OP.CustomLayout GetItem(int index)
        {
            return _com_customLayouts[index];
        }

        /// <summary>
        /// Every layout wrapper shares this collection's design and presentation rather than
        /// looking up its own.
        /// </summary>
        CustomLayout WrapCustomLayout(OP.CustomLayout com_customLayout)
        {
            return new CustomLayout(
                com_customLayout,
                _presentation,  // presentation
                _design,  // design
                _comRelease,  // comRelease
                _dispatcherGuard);  // dispatcherGuard
        }

        public void Dispose()
        {
            _dispatcherGuard.CheckDispatcher();
            if (_isDisposed.CompareExchangeTo(true))
            {
                return;
            }

            _snapshotCollection.Dispose();
            _comRelease.IfComObjectThenRelease(_com_customLayouts);
        }

        /// <summary>
        /// Internal path that returns the concrete CustomLayout without exception wrapping, passing
        /// zIndex straight to the snapshot.
        /// </summary>
        internal CustomLayout GetByIndex(int zIndex)
        {
            return _snapshotCollection.GetByIndex(zIndex);
        }

        public IEnumerator<ICustomLayout> GetEnumerator()
        {
            return _snapshotCollection.GetEnumerator();
        }

        /// <summary>
        /// The snapshot decides whether it keeps the COM layout. When captured comes back false,
        /// the caller still owns com_customLayout and must release it, as Add in CustomerData does.
        /// </summary>
        internal CustomLayout GetWrapped(
            OP.CustomLayout com_customLayout,
            out bool captured)
        {
            return _snapshotCollection.GetWrapped(com_customLayout, out captured);
        }
    }
}
