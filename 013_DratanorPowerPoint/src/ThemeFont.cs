/*
 * Wraps a COM ThemeFont and exposes only its name, read from COM on each access and wrapped
 * through ExceptionWrapper.WrapException on failure. ThemeFontCollection builds these through its
 * factories for the Latin, complex script and East Asian slots.
 */
using System;
using Dratanor.Foundation;
using Dratanor.Office;
using Dratanor.Office.InteropServices;

namespace Dratanor.PowerPoint
{
    internal sealed class ThemeFont : IThemeFont
    {
        private readonly Microsoft.Office.Core.ThemeFont _com_themeFont;
        private readonly ISharedServices _services;
        private readonly InterlockedBoolean _isDisposed = new InterlockedBoolean(false);
        public ThemeFont(Microsoft.Office.Core.ThemeFont com_themeFont, ISharedServices services)
        {
            _com_themeFont = com_themeFont ?? throw new ArgumentNullException(nameof(com_themeFont));
            _services = services ?? throw new ArgumentNullException(nameof(services));
        }

        /// <summary>
        /// Read-only here; this wrapper offers no way to change the theme font.
        /// </summary>
        public string Name
        {
            get
            {
                try
                {
                    return _com_themeFont.Name;
                }
                catch (Exception e)
                {
                    throw ExceptionWrapper.WrapException(e);
                }
            }
        }

        public void Dispose()
        {
            // Checks the dispatcher, then sets the disposed flag, so the COM release happens once.
            _services.DispatcherGuard.CheckDispatcher();

            if (_isDisposed.CompareExchangeTo(true))
            {
                return;
            }

            Marshal.IfComObjectThenRelease(_com_themeFont);
        }
    }
}
