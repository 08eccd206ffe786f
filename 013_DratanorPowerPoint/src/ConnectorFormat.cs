/*
 * Exposes a connector line's format from PowerPoint: whether each end is attached and which
 * connector type it uses. Tri-state COM flags become plain booleans. The connector type is cast to
 * and from the library's own enum, and every COM failure is rethrown through ExceptionWrapper.
 * Dispose checks the thread, acts only once and releases the wrapped COM format object.
 */
using System.Diagnostics.CodeAnalysis;
using Dratanor.Foundation;
using Dratanor.Office;
using Dratanor.Office.InteropServices;
using OC = Microsoft.Office.Core;
using OP = Microsoft.Office.Interop.PowerPoint;

namespace Dratanor.PowerPoint
{
    [SuppressMessage(
        "Microsoft.Design",
        "CA1063:ImplementIDisposableCorrectly",
        Justification = "Sealed class with no inheritance")]
    internal class ConnectorFormat : IConnectorFormat, System.IDisposable
    {
        private readonly OP.ConnectorFormat _com_connectorFormat;
        private readonly IComRelease _comRelease;
        private readonly IDispatcherGuard _dispatcherGuard;
        private readonly InterlockedBoolean _isDisposed = new InterlockedBoolean(false);

        internal ConnectorFormat(
            OP.ConnectorFormat com_connectorFormat,
            IComRelease comRelease,
            IDispatcherGuard dispatcherGuard)
        {
            _com_connectorFormat = com_connectorFormat;
            _comRelease = comRelease;
            _dispatcherGuard = dispatcherGuard;
        }

        public bool BeginConnected
        {
            get
            {
                try
                {
                    // Only msoTrue maps to true. msoFalse and any other tri-state value, such as a
                    // mixed state, read as false.
                    return _com_connectorFormat.BeginConnected == OC.MsoTriState.msoTrue;
                }
                catch (System.Exception ex)
                {
                    throw ExceptionWrapper.WrapException(ex);
                }
            }
        }

        public bool EndConnected
        {
            get
            {
                try
                {
                    // Uses the same mapping as BeginConnected, so any value other than msoTrue
                    // yields false.
                    return _com_connectorFormat.EndConnected == OC.MsoTriState.msoTrue;
                }
                catch (System.Exception ex)
                {
                    throw ExceptionWrapper.WrapException(ex);
                }
            }
        }

        public ConnectorType Type
        {
            get
            {
                try
                {
                    // This is a plain numeric cast, so ConnectorType values must stay numerically
                    // aligned with MsoConnectorType; no value is translated or range-checked in
                    // either direction.
                    return (ConnectorType)_com_connectorFormat.Type;
                }
                catch (System.Exception ex)
                {
                    throw ExceptionWrapper.WrapException(ex);
                }
            }

            set
            {
                try
                {
                    // An out-of-range value is cast unchanged and passed to COM; any rejection
                    // there comes back through ExceptionWrapper.
                    _com_connectorFormat.Type = (OC.MsoConnectorType)value;
                }
                catch (System.Exception ex)
                {
                    throw ExceptionWrapper.WrapException(ex);
                }
            }
        }

        public void Dispose()
        {
            _dispatcherGuard.CheckDispatcher();
            // CompareExchangeTo returns true when the flag was already set. A second Dispose
            // therefore returns here, and the COM object is released only on the first call.
            if (_isDisposed.CompareExchangeTo(true))
            {
                return;
            }

            _comRelease.IfComObjectThenRelease(_com_connectorFormat);
        }
    }
}
