/*
 * Wraps an Office color-format COM object behind IColorFormat, exposes its color as an integer and
 * releases the COM object once on Dispose.
 */
using Dratanor.Foundation;
using Dratanor.Office.Core;
using Dratanor.Office.InteropServices;
using System;

namespace Dratanor.Office
{
    using Office = Microsoft.Office.Core;

    public class ColorFormat : IColorFormat, IDisposable
    {
        private readonly Office.ColorFormat _com_color;
        private readonly IComRelease _comRelease;
        private readonly IDispatcherGuard _dispatcherGuard;
        private readonly InterlockedBoolean _isDisposed = new InterlockedBoolean(false);

        public ColorFormat(Office.ColorFormat com_color, IComRelease comRelease, IDispatcherGuard dispatcherGuard)
        {
            // Only the COM object is null-checked; comRelease and dispatcherGuard are stored as
            // given and first used on Dispose.
            _com_color = com_color ?? throw new System.ArgumentNullException(nameof(com_color));
            _comRelease = comRelease;
            _dispatcherGuard = dispatcherGuard;
        }

        public int BGR
        {
            get
            {
                try
                {
                    // Returns the COM RGB value unchanged; no byte reordering happens in either
                    // direction.
                    return _com_color.RGB;
                }
                catch (System.Exception e)
                {
                    throw ExceptionWrapper.WrapException(e);
                }
            }
            set
            {
                try
                {
                    _com_color.RGB = value;
                }
                catch (System.Exception e)
                {
                    throw ExceptionWrapper.WrapException(e);
                }
            }
        }
        public void Dispose()
        {
            // The dispatcher check comes before the atomic disposed flag, so only the first call
            // past the check releases the COM object.
            _dispatcherGuard.CheckDispatcher();
            if (_isDisposed.CompareExchangeTo(true))
                return;
            _comRelease.IfComObjectThenRelease(_com_color);
        }
    }
}
