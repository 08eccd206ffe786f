/*
 * Wraps one COM SoftEdgeFormat so callers can read and set its radius and type, and rethrows every
 * COM failure through ExceptionWrapper.WrapException. Dispose checks the dispatcher through the
 * shared services and releases the COM reference at most once.
 */
using System;
using Dratanor.Foundation;
using Dratanor.Office;
using Dratanor.Office.InteropServices;
using Microsoft.Office.Core;

namespace Dratanor.PowerPoint
{
    internal class SoftEdgeFormat : ISoftEdgeFormat
    {
        private readonly Microsoft.Office.Core.SoftEdgeFormat _com_softEdgeFormat;
        private readonly ISharedServices _services;
        private readonly InterlockedBoolean _isDisposed = new InterlockedBoolean(false);

        /// <summary>
        /// A null for either argument throws ArgumentNullException.
        /// </summary>
        public SoftEdgeFormat(Microsoft.Office.Core.SoftEdgeFormat com_softEdgeFormat, ISharedServices services)
        {
            _com_softEdgeFormat = com_softEdgeFormat ?? throw new ArgumentNullException(nameof(com_softEdgeFormat));
            _services = services ?? throw new ArgumentNullException(nameof(services));
        }

        /// <summary>
        /// Forwarded to COM on each access with nothing cached, so a read reflects whatever the COM
        /// object currently holds.
        /// </summary>
        public float Radius
        {
            get
            {
                try
                {
                    return _com_softEdgeFormat.Radius;
                }
                catch (Exception e)
                {
                    throw ExceptionWrapper.WrapException(e);
                }
            }
            set
            {
                try
                {
                    _com_softEdgeFormat.Radius = value;
                }
                catch (Exception e)
                {
                    throw ExceptionWrapper.WrapException(e);
                }
            }
        }

        /// <summary>
        /// Mapped to and from MsoSoftEdgeType by plain enum casts, which carry the numeric value
        /// across unchecked, so both enums have to keep the same numbering.
        /// </summary>
        public SoftEdgeType Type
        {
            get
            {
                try
                {
                    return (SoftEdgeType) _com_softEdgeFormat.Type;
                }
                catch (Exception e)
                {
                    throw ExceptionWrapper.WrapException(e);
                }
            }
            set
            {
                try
                {
                    _com_softEdgeFormat.Type = (MsoSoftEdgeType) value;
                }
                catch (Exception e)
                {
                    throw ExceptionWrapper.WrapException(e);
                }
            }
        }

        public void Dispose()
        {
            _services.DispatcherGuard.CheckDispatcher();

            // A second Dispose ends here and leaves the already released COM reference alone.
            if (_isDisposed.CompareExchangeTo(true))
            {
                return;
            }

            Marshal.IfComObjectThenRelease(_com_softEdgeFormat);
        }
    }
}
