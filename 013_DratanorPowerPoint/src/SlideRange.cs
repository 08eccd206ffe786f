/*
 * Wraps a host slide range for a presentation, turning each host slide into the presentation's
 * shared slide wrapper and rethrowing host errors through ExceptionWrapper. Disposal checks the
 * dispatcher, guards against repeats, optionally tells the owning presentation, and releases the
 * range.
 */
using System.Collections;
using System.Collections.Generic;
using Dratanor.Office;
using Dratanor.Office.InteropServices;
using Dratanor.PowerPoint.Internals;
using Dratanor.Office.Exceptions;
using Dratanor.Foundation;

namespace Dratanor.PowerPoint {
    internal sealed class SlideRange : ISlideRangeInternal {
        readonly Microsoft.Office.Interop.PowerPoint.SlideRange _com_slideRange;
        readonly IComRelease _comRelease;
        readonly IDispatcherGuard _dispatcherGuard;
        readonly InterlockedBoolean _isDisposed = new InterlockedBoolean(false);
        /// <summary>
        /// When true, Dispose reports this range to the owning presentation through NotifyDisposed.
        /// </summary>
        readonly bool _notifyOwner;
        readonly IPresentationInternal _presentation;

        public SlideRange(Microsoft.Office.Interop.PowerPoint.SlideRange com_slideRange, IPresentationInternal presentation, IComRelease comRelease, IDispatcherGuard dispatcherGuard, bool notifyOwner) {
            _com_slideRange = com_slideRange;
            _presentation = presentation;
            _comRelease = comRelease;
            _dispatcherGuard = dispatcherGuard;
            _notifyOwner = notifyOwner;
        }


        public int Count {
            get {
                try {
                    return _com_slideRange.Count;
                } catch (System.Exception ex) {
                    throw ExceptionWrapper.WrapException(ex);
                }
            }
        }

        public IPresentation Parent {
            get { return _presentation; }
        }

        /// <summary>
        /// The index goes straight to the host, the same 1-based numbering GetEnumerator uses. The
        /// wrapper comes from the presentation's Slides.GetWrapped; when its out flag comes back
        /// false, or GetWrapped throws and leaves it false, the raw COM slide is released here, and
        /// when it is true the reference is kept.
        /// </summary>
        public ISlide this[int index] {
            get {
                try {
                    var com_slide = _com_slideRange.Item(index);
                    var shouldNotify = false;
                    try {
                        return _presentation.Slides.GetWrapped(com_slide, out shouldNotify);
                    } finally {
                        if (!shouldNotify)
                            _comRelease.IfComObjectThenRelease(com_slide);
                    }
                } catch (System.Exception ex) {
                    throw ExceptionWrapper.WrapException(ex);
                }
            }
        }

        IEnumerator IEnumerable.GetEnumerator() {
            return GetEnumerator();
        }

        public void Dispose() {
            _dispatcherGuard.CheckDispatcher();
            // A repeated Dispose that finds the flag already set returns here without notifying or
            // releasing again.
            if (_isDisposed.CompareExchangeTo(true))
                return;

            if (_notifyOwner)
                _presentation.NotifyDisposed(this);

            _comRelease.IfComObjectThenRelease(_com_slideRange);
        }

        /// <summary>
        /// Re-reads Count on every pass and yields slides 1 through Count via the indexer, so each
        /// item follows the indexer's release rules.
        /// </summary>
        public IEnumerator<ISlide> GetEnumerator() {
            for (int i = 1; i <= Count; i++) {
                yield return this[i];
            }
        }

        /// <summary>
        /// toPos goes to the host unchanged, with no shift between numbering schemes.
        /// </summary>
        public void MoveTo(int toPos) {
            try {
                _com_slideRange.MoveTo(toPos);
            } catch (System.Exception ex) {
                throw ExceptionWrapper.WrapException(ex);
            }
        }
    }
}
