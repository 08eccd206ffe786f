/*
 * Wraps a single COM TabStop2 and exposes its position, forwarding reads and writes to COM and
 * wrapping any exception with ExceptionWrapper.WrapException. TabStopCollection creates these
 * through its WrapTabStop delegate and passes along its shared services.
 */
using System;
using Dratanor.Foundation;
using Dratanor.Office;
using Dratanor.Office.InteropServices;

namespace Dratanor.PowerPoint
{
    internal sealed class TabStop2 : ITabStop
    {
        private Microsoft.Office.Core.TabStop2 _com_tabStop;
        private ISharedServices _services;
        private readonly InterlockedBoolean _isDisposed = new InterlockedBoolean(false);

        public TabStop2(Microsoft.Office.Core.TabStop2 com_tabStop, ISharedServices services)
        {
            _com_tabStop = com_tabStop ?? throw new ArgumentNullException(nameof(com_tabStop));
            _services = services ?? throw new ArgumentNullException(nameof(services));
        }

        /// <summary>
        /// Position is a float taken from COM and written back unchanged; this wrapper adds no
        /// conversion or validation.
        /// </summary>
        public float Position
        {
            get
            {
                try
                {
                    return _com_tabStop.Position;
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
                    _com_tabStop.Position = value;
                }
                catch (Exception e)
                {
                    throw ExceptionWrapper.WrapException(e);
                }
            }
        }


        public void Dispose()
        {
            // The flag lets the release run once, and later calls return before they touch the COM
            // object.
            if (_isDisposed.CompareExchangeTo(true)) return;

            Marshal.IfComObjectThenRelease(_com_tabStop);
        }
    }
}
