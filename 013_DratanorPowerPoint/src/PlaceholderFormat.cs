/*
 * Reports what a PowerPoint placeholder is: the shape type it contains and its placeholder type,
 * each cast from the COM value on every read with failures wrapped by ExceptionWrapper. Dispose
 * releases the COM placeholder format.
 */
using Dratanor.Foundation;
using Dratanor.Office;
using Dratanor.Office.InteropServices;

namespace Dratanor.PowerPoint
{
    internal class PlaceholderFormat : IPlaceholderFormat, System.IDisposable
    {
        private readonly Microsoft.Office.Interop.PowerPoint.PlaceholderFormat _com_placeholderFormat;
        private readonly IComRelease                                           _comRelease;
        private readonly IDispatcherGuard                                      _dispatcherGuard;
        private readonly InterlockedBoolean                                    _isDisposed = new InterlockedBoolean(false);

        public PlaceholderFormat(Microsoft.Office.Interop.PowerPoint.PlaceholderFormat com_placeholderFormat, IComRelease comRelease, IDispatcherGuard dispatcherGuard)
        {
            // A null COM placeholder format throws at once instead of failing on the first
            // property read.
            _com_placeholderFormat = com_placeholderFormat ?? throw new System.ArgumentNullException("com_placeholderFormat");
            _comRelease      = comRelease;
            _dispatcherGuard = dispatcherGuard;
        }

        public ShapeType ContainedType
        {
            get
            {
                try
                {
                    // Numeric cast: a COM shape type keeps its meaning in ShapeType only if the
                    // library enum uses the same value.
                    return (ShapeType)_com_placeholderFormat.ContainedType;
                }
                catch(System.Exception x)
                {
                    throw ExceptionWrapper.WrapException(x);
                }
            }
        }

        public PlaceholderShapeType Type
        {
            get
            {
                try
                {
                    // Same numeric cast as ContainedType, here into PlaceholderShapeType.
                    return (PlaceholderShapeType)_com_placeholderFormat.Type;
                }
                catch(System.Exception x)
                {
                    throw ExceptionWrapper.WrapException(x);
                }
            }
        }

        #region IDisposable

        public void Dispose()
        {
            _dispatcherGuard.CheckDispatcher();

            // Release happens only when CompareExchangeTo returns false; the dispatcher check
            // before it runs on every call.
            if(_isDisposed.CompareExchangeTo(true))
                return;

            _comRelease.IfComObjectThenRelease(_com_placeholderFormat);
        }

        #endregion
    }
}
