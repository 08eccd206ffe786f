/*
 * Wraps a PowerPoint design and lazily exposes its slide master as a Master wrapper built with the
 * presentation and this design. Dispose runs once on the guarded thread, disposing the master
 * holder and then releasing the design's COM object.
 */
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
    internal class Design : IDesign, System.IDisposable
    {
        private readonly LazyDisposableComObject<OP.Master, Master> _slideMaster;
        private readonly OP.Design _com_design;
        private readonly IComRelease _comRelease;
        private readonly IDispatcherGuard _dispatcherGuard;
        private readonly IPresentationInternal _presentation;
        private readonly InterlockedBoolean _isDisposed = new InterlockedBoolean(false);

        public Design(
            OP.Design com_design,
            IPresentationInternal presentation,
            IComRelease comRelease,
            IDispatcherGuard dispatcherGuard)
        {
            _com_design = com_design;
            _presentation = presentation;
            _comRelease = comRelease;
            _dispatcherGuard = dispatcherGuard;
            // The COM SlideMaster property is read only on the first SlideMaster access. The
            // Master constructor receives this design alongside the presentation.
            _slideMaster = new LazyDisposableComObject<OP.Master, Master>(
                () => _com_design.SlideMaster,
                (n) => new Master(presentation, this, n, comRelease, dispatcherGuard),
                dispatcherGuard);
        }

        #region Interface guards
        /// <summary>
        /// Returns the same lazily created Master as the public SlideMaster property, so both views
        /// share one wrapper.
        /// </summary>
        IMaster IDesign.SlideMaster
        {
            get
            {
                return _slideMaster.GetValue();
            }
        }
        #endregion

        public Master SlideMaster
        {
            get
            {
                return _slideMaster.GetValue();
            }
        }

        public void Dispose()
        {
            _dispatcherGuard.CheckDispatcher();
            if (_isDisposed.CompareExchangeTo(true))
            {
                return;
            }

            // The master holder is disposed before the design's own COM reference is released.
            _slideMaster.Dispose();
            _comRelease.IfComObjectThenRelease(_com_design);
        }
    }
}
