/*
 * Wraps one Office soft-edge COM object as ISoftEdgeFormat. It forwards Radius and Type to that
 * object and rethrows any failure through ExceptionWrapper.WrapException. As in ReflectionFormat,
 * the COM object is required at construction and is released through IComRelease on the first
 * Dispose, after a dispatcher check.
 */
using Dratanor.Foundation;
using Dratanor.Office.InteropServices;
using Microsoft.Office.Core;
using System;

namespace Dratanor.Office
{
    class SoftEdgeFormat : ISoftEdgeFormat, IDisposable
    {
        readonly Microsoft.Office.Core.SoftEdgeFormat _com_softEdgeFormat;
        readonly IComRelease _comRelease;
        readonly IDispatcherGuard _dispatcherGuard;
        readonly InterlockedBoolean _isDisposed = new InterlockedBoolean(false);

        public SoftEdgeFormat(Microsoft.Office.Core.SoftEdgeFormat com_softEdgeFormat, IComRelease comRelease, IDispatcherGuard dispatcherGuard)
        {
            // Only the COM object is null-checked. A null comRelease or dispatcherGuard first
            // fails in Dispose.
            _com_softEdgeFormat = com_softEdgeFormat ?? throw new ArgumentNullException(nameof(com_softEdgeFormat));
            _comRelease = comRelease;
            _dispatcherGuard = dispatcherGuard;
        }

        public float Radius
        {
            get
            {
                try
                {
                    return _com_softEdgeFormat.Radius;
                }
                catch (Exception ex)
                {
                    throw ExceptionWrapper.WrapException(ex);
                }
            }
            set
            {
                try
                {
                    _com_softEdgeFormat.Radius = value;
                }
                catch (Exception ex)
                {
                    throw ExceptionWrapper.WrapException(ex);
                }
            }
        }

        public SoftEdgeType Type
        {
            get
            {
                try
                {
                    // SoftEdgeType and MsoSoftEdgeType convert by numeric value in both
                    // directions, so their members must keep matching values.
                    return (SoftEdgeType)_com_softEdgeFormat.Type;
                }
                catch (Exception ex)
                {
                    throw ExceptionWrapper.WrapException(ex);
                }
            }
            set
            {
                try
                {
                    _com_softEdgeFormat.Type = (MsoSoftEdgeType)value;
                }
                catch (Exception ex)
                {
                    throw ExceptionWrapper.WrapException(ex);
                }
            }
        }

        public void Dispose()
        {
            // The dispatcher check runs first, then the flag test that limits the release to one
            // call, then the COM release. A repeated call still runs the check.
            _dispatcherGuard.CheckDispatcher();

            if (_isDisposed.CompareExchangeTo(true))
                return;

            _comRelease.IfComObjectThenRelease(_com_softEdgeFormat);
        }
    }
}
