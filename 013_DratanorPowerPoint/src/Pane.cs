/*
 * Wraps one PowerPoint COM pane, reporting its view type and activating it, with any COM failure
 * passed through ExceptionWrapper. The owning DocumentWindow is required but only stored; Dispose
 * releases the COM pane and leaves the window alone.
 */
using Dratanor.Foundation;
using Dratanor.Office;
using Dratanor.Office.InteropServices;

namespace Dratanor.PowerPoint
{
    internal sealed class Pane : IPane, System.IDisposable
    {
        private readonly Microsoft.Office.Interop.PowerPoint.Pane _com_pane;
        private readonly IComRelease                              _comRelease;
        private readonly IDispatcherGuard                         _dispatcherGuard;
        private readonly DocumentWindow                           _documentWindow;
        private readonly InterlockedBoolean                       _isDisposed = new InterlockedBoolean(false);

        public Pane(Microsoft.Office.Interop.PowerPoint.Pane com_pane, DocumentWindow documentWindow, IComRelease comRelease, IDispatcherGuard dispatcherGuard)
        {
            _com_pane = com_pane ?? throw new System.ArgumentNullException("com_pane");
            // Both the COM pane and the document window must be non-null, else an
            // ArgumentNullException names the missing argument.
            _documentWindow = documentWindow ?? throw new System.ArgumentNullException("documentWindow");
            _comRelease = comRelease;
            _dispatcherGuard = dispatcherGuard;
        }

        public ViewType ViewType
        {
            get
            {
                try
                {
                    // Numeric cast from the COM view type to the library ViewType; the two enums
                    // must share values for the result to mean the same view.
                    return (ViewType)_com_pane.ViewType;
                }
                catch(System.Exception x)
                {
                    throw ExceptionWrapper.WrapException(x);
                }
            }
        }

        public void Activate()
        {
            try
            {
                _com_pane.Activate();
            }
            catch(System.Exception x)
            {
                throw ExceptionWrapper.WrapException(x);
            }
        }

        #region IDisposable

        public void Dispose()
        {
            // The dispatcher check comes first, so even a repeated Dispose call goes through the
            // guard before the flag test.
            _dispatcherGuard.CheckDispatcher();

            if(_isDisposed.CompareExchangeTo(true))
                return;

            _comRelease.IfComObjectThenRelease(_com_pane);
        }

        #endregion
    }
}
