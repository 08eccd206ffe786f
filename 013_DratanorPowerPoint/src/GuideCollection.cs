/*
 * Presents a COM Guides collection as Guide wrappers through a ComSnapshotCollection built with
 * WrapGuide, GetCount and GetItem. Count reads COM directly, while the indexer, enumeration and
 * the private GetWrapped go through the snapshot collection. Add creates a guide in COM, asks the
 * snapshot collection for its wrapper and releases the raw COM guide only when the collection did
 * not keep it. Count, the indexer and Add rethrow failures through ExceptionWrapper.WrapException,
 * and Dispose releases the COM Guides object before disposing the snapshot collection.
 */
using Dratanor.Foundation;
using Dratanor.Office;
using Dratanor.Office.InteropServices;
using System;
using System.Collections;
using System.Collections.Generic;

namespace Dratanor.PowerPoint
{
    internal sealed class GuideCollection : IGuideCollection, IDisposable
    {
        private readonly Microsoft.Office.Interop.PowerPoint.Guides _com_guides;
        private readonly IComRelease _comRelease;
        private readonly IDispatcherGuard _dispatcherGuard;
        private readonly InterlockedBoolean _isDisposed = new InterlockedBoolean(false);
        private readonly ComSnapshotCollection<Microsoft.Office.Interop.PowerPoint.Guide, Guide> _snapshotCollection;

        public GuideCollection(
            Microsoft.Office.Interop.PowerPoint.Guides com_guides,
            IComRelease comRelease,
            IDispatcherGuard dispatcherGuard)
        {
            // A null COM collection is rejected here, so later COM calls need no null check.
            _com_guides = com_guides ?? throw new ArgumentNullException(nameof(com_guides));
            _comRelease = comRelease;
            _dispatcherGuard = dispatcherGuard;

            _snapshotCollection = new ComSnapshotCollection<Microsoft.Office.Interop.PowerPoint.Guide, Guide>(
                WrapGuide,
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
                    return _com_guides.Count;
                }
                catch (Exception e)
                {
                    throw ExceptionWrapper.WrapException(e);
                }
            }
        }

        /// <inheritdoc />
        public IGuide this[int index]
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

        private int GetCount() => _com_guides.Count;

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        private Microsoft.Office.Interop.PowerPoint.Guide GetItem(int index)
        {
            return _com_guides[index];
        }

        private Guide GetWrapped(
            Microsoft.Office.Interop.PowerPoint.Guide com_guide,
            out bool captured)
        {
            return _snapshotCollection.GetWrapped(com_guide, out captured);
        }

        private Guide WrapGuide(Microsoft.Office.Interop.PowerPoint.Guide com_guide)
        {
            return new Guide(com_guide, _comRelease, _dispatcherGuard);
        }

        public IGuide Add(GuideOrientation orientation, float position)
        {
            try
            {
                // The orientation is cast to the COM enum by numeric value, so GuideOrientation
                // must keep matching numbers.
                var com_guide = _com_guides.Add((Microsoft.Office.Interop.PowerPoint.PpGuideOrientation)orientation, position);

                var captured = false;

                try
                {
                    // The null-forgiving operator only silences the nullable warning; it adds no
                    // runtime check.
                    return GetWrapped(com_guide, out captured)!;
                }
                finally
                {
                    // If GetWrapped throws, captured is still false, so the new COM guide is
                    // released before the outer catch wraps the error.
                    if (!captured)
                        _comRelease.IfComObjectThenRelease(com_guide);
                }
            }
            catch (Exception e)
            {
                throw ExceptionWrapper.WrapException(e);
            }
        }

        /// <summary>
        /// If you want to guarantee success you MUST call this method from the thread service owner thread (the thread on which Service::Initialize was called).
        /// </summary>
        public void Dispose()
        {
            _dispatcherGuard.CheckDispatcher();

            if (_isDisposed.CompareExchangeTo(true))
                return;

            _comRelease.IfComObjectThenRelease(_com_guides);
            _snapshotCollection.Dispose();
        }

        public IEnumerator<IGuide> GetEnumerator()
        {
            return _snapshotCollection.GetEnumerator();
        }
    }
}
