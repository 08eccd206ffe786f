/*
 * Wraps PowerPoint's Presentations collection and hands out Presentation wrappers through a
 * ComSnapshotCollection built from three delegates. Wrap creates a Presentation sharing this
 * collection's application, release and dispatcher objects, while GetCount and GetItem read the
 * COM collection. The indexer, enumeration and GetWrapped go through that snapshot collection,
 * while Count asks COM directly. Add and Open obtain a COM presentation, pass it to GetWrapped and
 * release it in finally unless it was captured. Dispose disposes the snapshot collection and then
 * releases the COM collection.
 */
using System;
using Dratanor.Office;
using Dratanor.Office.InteropServices;
using Dratanor.PowerPoint.Internals;
using Dratanor.Foundation;
using Microsoft.Office.Core;

namespace Dratanor.PowerPoint
{
    internal sealed class PresentationCollection : IPresentationCollection, IOfficeCollection<IPresentation>, IDisposable
    {
        private readonly Application _application;
        private readonly Microsoft.Office.Interop.PowerPoint.Presentations _com_presentations;
        private readonly IComRelease _comRelease;
        private readonly IDispatcherGuard _dispatcherGuard;

        private readonly InterlockedBoolean _isDisposed = new InterlockedBoolean(false);
        private readonly ComSnapshotCollection<Microsoft.Office.Interop.PowerPoint.Presentation, Presentation> _snapshotCollection;

        internal PresentationCollection(Microsoft.Office.Interop.PowerPoint.Presentations com_presentations,
            Application application, IComRelease comRelease, IDispatcherGuard dispatcherGuard)
        {
            _com_presentations = com_presentations;
            _application = application;
            _comRelease = comRelease;
            _dispatcherGuard = dispatcherGuard;

            _snapshotCollection = new ComSnapshotCollection<Microsoft.Office.Interop.PowerPoint.Presentation, Presentation>(
                wrap: Wrap,
                getCount: GetCount,
                getItem: GetItem);
        }

        /// <summary>
        /// Reads the live COM count rather than going through the snapshot collection.
        /// </summary>
        public int Count
        {
            get
            {
                try
                {
                    return _com_presentations.Count;
                }
                catch (Exception e)
                {
                    throw ExceptionWrapper.WrapException(e);
                }
            }
        }

        public IPresentation this[int index]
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

        private int GetCount() => _com_presentations.Count;

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();

        /// <summary>
        /// The index goes to the COM indexer unchanged, so it follows whatever base the snapshot
        /// collection passes in.
        /// </summary>
        private Microsoft.Office.Interop.PowerPoint.Presentation GetItem(int index) => _com_presentations[index];

        /// <summary>
        /// Always builds a new wrapper; this delegate does no lookup of its own.
        /// </summary>
        private Presentation Wrap(Microsoft.Office.Interop.PowerPoint.Presentation com_presentation) => 
            new Presentation(com_presentation: com_presentation,
                             application: _application,
                             comRelease: _comRelease,
                             dispatcherGuard: _dispatcherGuard);

        /// <summary>
        /// Creates a new presentation.
        /// </summary>
        /// <param name="withWindow">Specify true if you need to see the window where the presentation will open.</param>
        /// <returns>The new presentation.</returns>
        public IPresentation Add(bool withWindow = true)
        {
            _dispatcherGuard.CheckDispatcher();

            // com_presentation starts null and isCaptured false, so the finally releases whatever
            // Add produced unless the snapshot collection took ownership. Add has no catch, so COM
            // errors here are not wrapped.
            Microsoft.Office.Interop.PowerPoint.Presentation com_presentation = null;
            bool isCaptured = false;
            try
            {
                // true becomes -1 (msoTrue) and false becomes 0 (msoFalse); for example,
                // Add(false) creates the presentation without a window.
                var arg_WithWindow = (MsoTriState) (withWindow ? -1 : 0);
                com_presentation = _com_presentations.Add(WithWindow: arg_WithWindow);
                return _snapshotCollection.GetWrapped(com_presentation, out isCaptured);
            }
            finally
            {
                if (!isCaptured)
                    _comRelease.IfComObjectThenRelease(com_presentation);
            }
        }

        public void Dispose()
        {
            _dispatcherGuard.CheckDispatcher();
            // Once the flag is set, repeat calls return early.
            if (_isDisposed.CompareExchangeTo(true))
                return;

            // Wrappers are disposed before the COM collection they came from is released.
            _snapshotCollection.Dispose();

            _comRelease.IfComObjectThenRelease(_com_presentations);
        }

        /// <summary>
        /// gets the presentations
        /// </summary>
        public System.Collections.Generic.IEnumerator<IPresentation> GetEnumerator() => _snapshotCollection.GetEnumerator();

        /// <summary>
        /// Gets the given presentation as a wrapped presentation. If the wrapped
        /// presentation are known (by comparison) it will get this instead.
        /// </summary>
        internal Presentation GetWrapped(Microsoft.Office.Interop.PowerPoint.Presentation com_presentation, out bool captured) => _snapshotCollection.GetWrapped(com_presentation, out captured);

        /// <summary>
        /// Each flag maps to a tri-state the same way as in Add, so Open(path, readOnly: true)
        /// passes -1, 0 and -1. The dispatcher check is inside the outer try, so unlike Add every
        /// failure, including one from the check, is wrapped.
        /// </summary>
        public IPresentation Open(string path, bool readOnly = false, bool untitled = false, bool withWindow = true)
        {
            try
            {
                _dispatcherGuard.CheckDispatcher();

                Microsoft.Office.Interop.PowerPoint.Presentation com_presentation = null;
                bool isCaptured = false;
                try
                {
                    MsoTriState arg_ReadOnly = (MsoTriState)(readOnly ? -1 : 0);
                    MsoTriState arg_Untitled = (MsoTriState)(untitled ? -1 : 0);
                    MsoTriState arg_WithWindow = (MsoTriState)(withWindow ? -1 : 0);
                    com_presentation = _com_presentations.Open(path, arg_ReadOnly, arg_Untitled, arg_WithWindow);
                    return _snapshotCollection.GetWrapped(com_presentation, out isCaptured);
                }
                finally
                {
                    // Same ownership rule as Add: an uncaptured COM presentation is released here,
                    // including when GetWrapped throws.
                    if (!isCaptured)
                        _comRelease.IfComObjectThenRelease(com_presentation);
                }
            }
            catch (Exception e)
            {
                throw ExceptionWrapper.WrapException(e);
            }
        }
    }
}
