/*
 * Exposes the RGB value and scheme index of one theme color from a COM ThemeColor. Both are read
 * fresh on each access, and failures are wrapped by ExceptionWrapper.WrapException.
 * ThemeColorScheme creates these through its WrapThemeColor delegate.
 */
using System;
using Dratanor.Foundation;
using Dratanor.Office;
using Dratanor.Office.InteropServices;
using Microsoft.Office.Core;

namespace Dratanor.PowerPoint
{
    internal class ThemeColor : IThemeColor
    {
        private readonly Microsoft.Office.Core.ThemeColor _com_themeColor;
        private readonly ISharedServices _services;
        private readonly InterlockedBoolean _isDisposed = new InterlockedBoolean(false);
        /// <summary>
        /// Both arguments must be non-null, or ArgumentNullException is thrown.
        /// </summary>
        internal ThemeColor(Microsoft.Office.Core.ThemeColor com_themeColor, ISharedServices services)
        {
            _com_themeColor = com_themeColor ?? throw new ArgumentNullException(nameof(com_themeColor));
            _services = services ?? throw new ArgumentNullException(nameof(services));
        }

        /// <summary>
        /// Read-only here; it returns the int that COM reports without splitting it into separate
        /// channels.
        /// </summary>
        public int RGB
        {
            get
            {
                try
                {
                    return _com_themeColor.RGB;
                }
                catch (Exception e)
                {
                    throw ExceptionWrapper.WrapException(e);
                }
            }
        }

        /// <summary>
        /// Converted from MsoThemeColorSchemeIndex by numeric cast, so the two enums must share
        /// their values.
        /// </summary>
        public ThemeColorSchemeIndex ThemeColorSchemeIndex
        {
            get
            {
                try
                {
                    return (ThemeColorSchemeIndex) _com_themeColor.ThemeColorSchemeIndex;
                }
                catch (Exception e)
                {
                    throw ExceptionWrapper.WrapException(e);
                }
            }
        }

        public void Dispose()
        {
            // Checks the dispatcher, then flips the flag once, then releases the COM color.
            _services.DispatcherGuard.CheckDispatcher();

            if (_isDisposed.CompareExchangeTo(true))
            {
                return;
            }

            Marshal.IfComObjectThenRelease(_com_themeColor);
        }
    }
}
