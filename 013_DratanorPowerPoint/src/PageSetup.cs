/*
 * Exposes the slide height and width of a PowerPoint page setup as read-only values, reading the
 * COM object on each access and wrapping any failure through ExceptionWrapper. Dispose releases
 * only the COM page setup; the presentation it holds is not disposed here.
 */
using Dratanor.Foundation;
using Dratanor.Office;
using Dratanor.Office.InteropServices;

namespace Dratanor.PowerPoint
{
    internal sealed class PageSetup : IPageSetup, System.IDisposable
    {
        private readonly Microsoft.Office.Interop.PowerPoint.PageSetup _com_pageSetup;
        private readonly IComRelease _comRelease;
        private readonly IDispatcherGuard _dispatcherGuard;
        private readonly InterlockedBoolean _isDisposed = new InterlockedBoolean(false);
        private readonly Presentation _presentation;

        public PageSetup(Presentation presentation, Microsoft.Office.Interop.PowerPoint.PageSetup com_pageSetup, IComRelease comRelease,
            IDispatcherGuard dispatcherGuard)
        {
            // Both the presentation and the COM page setup must be non-null; the release service
            // and dispatcher guard are stored unchecked.
            _presentation    = presentation ?? throw new System.ArgumentNullException("presentation");
            _com_pageSetup   = com_pageSetup ?? throw new System.ArgumentNullException("com_pageSetup");
            _comRelease      = comRelease;
            _dispatcherGuard = dispatcherGuard;
        }

        #region IPageSetup Members

        /// <summary>
        /// Explicit interface members: these sizes are reachable only through an IPageSetup
        /// reference, not through a PageSetup variable.
        /// </summary>
        float IPageSetup.SlideHeight
        {
            get
            {
                try
                {
                    return _com_pageSetup.SlideHeight;
                }
                catch(System.Exception x)
                {
                    throw Office.ExceptionWrapper.WrapException(x);
                }
            }
        }

        float IPageSetup.SlideWidth
        {
            get
            {
                try
                {
                    return _com_pageSetup.SlideWidth;
                }
                catch(System.Exception x)
                {
                    throw Office.ExceptionWrapper.WrapException(x);
                }
            }
        }

        #endregion IPageSetup Members

        #region IDisposable

        public void Dispose()
        {
            _dispatcherGuard.CheckDispatcher();

            // A true result returns before the release, so only a call that gets false reaches
            // IfComObjectThenRelease.
            if(_isDisposed.CompareExchangeTo(true))
                return;

            _comRelease.IfComObjectThenRelease(_com_pageSetup);
        }

        #endregion IDisposable
    }
}
