/*
 * Wraps an Office theme and builds its color scheme and font scheme wrappers eagerly in the
 * constructor, so each COM sub-object is read once and then reused by ColorScheme and FontScheme.
 */
using System;
using Dratanor.Foundation;
using Dratanor.Office;
using Dratanor.Office.InteropServices;

namespace Dratanor.PowerPoint
{
    internal sealed class Theme : ITheme
    {
        private readonly ThemeColorScheme _colorScheme;

        private readonly Microsoft.Office.Core.OfficeTheme _com_officeTheme;
        private readonly FontScheme _fontScheme;
        private readonly ISharedServices _services;
        private readonly InterlockedBoolean _isDisposed = new InterlockedBoolean(false);

        public Theme(Microsoft.Office.Core.OfficeTheme com_officeTheme, ISharedServices services)
        {
            _com_officeTheme = com_officeTheme ?? throw new ArgumentNullException(nameof(com_officeTheme));
            _services = services ?? throw new ArgumentNullException(nameof(services));
            // A COM failure while reading either scheme escapes the constructor without being
            // wrapped.
            _colorScheme = new ThemeColorScheme(com_officeTheme.ThemeColorScheme, _services);
            _fontScheme = new FontScheme(com_officeTheme.ThemeFontScheme,_services);
        }

        public IThemeColorScheme ColorScheme => _colorScheme;

        public IThemeFontScheme FontScheme => _fontScheme;

        /// <summary>
        /// Disposes the color scheme, then the font scheme, then releases the theme's own COM
        /// reference; the disposed flag keeps a second call from repeating any of it.
        /// </summary>
        public void Dispose()
        {
            _services.DispatcherGuard.CheckDispatcher();

            if (_isDisposed.CompareExchangeTo(true))
            {
                return;
            }

            _colorScheme.Dispose();
            _fontScheme.Dispose();
            Marshal.IfComObjectThenRelease(_com_officeTheme);
        }
    }
}
