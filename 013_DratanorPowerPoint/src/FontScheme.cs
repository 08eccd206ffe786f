/*
 * Wraps an Office theme font scheme and exposes its major and minor font sets as
 * ThemeFontCollection wrappers that the constructor builds once and keeps in readonly fields.
 * Dispose tears both collections down before it releases the scheme's own COM reference.
 */
using System;
using Dratanor.Foundation;
using Dratanor.Office;
using Dratanor.Office.InteropServices;

namespace Dratanor.Office
{
    internal sealed class FontScheme : IThemeFontScheme
    {
        private readonly Microsoft.Office.Core.ThemeFontScheme _com_fontScheme;
        private readonly ThemeFontCollection _majorFont;
        private readonly ThemeFontCollection _minorFont;
        private readonly IDispatcherGuard _dispatcherGuard;
        private readonly InterlockedBoolean _isDisposed = new InterlockedBoolean(false);

        /// <summary>
        /// Reads MajorFont and MinorFont from COM right away, so a COM failure here surfaces from
        /// the constructor without being wrapped.
        /// </summary>
        public FontScheme(Microsoft.Office.Core.ThemeFontScheme com_fontScheme, IComRelease comRelease, IDispatcherGuard dispatcherGuard)
        {
            _com_fontScheme = com_fontScheme ?? throw new ArgumentNullException(nameof(com_fontScheme));
            _dispatcherGuard = dispatcherGuard ?? throw new ArgumentNullException(nameof(dispatcherGuard));
            _majorFont = new ThemeFontCollection(_com_fontScheme.MajorFont, comRelease, dispatcherGuard);
            _minorFont = new ThemeFontCollection(_com_fontScheme.MinorFont, comRelease, dispatcherGuard);
        }

        public IThemeFontCollection MajorFont => _majorFont;

        public IThemeFontCollection MinorFont => _minorFont;

        public void Dispose()
        {
            _dispatcherGuard.CheckDispatcher();

            // Reached after the dispatcher check, so a repeated call returns here instead of
            // disposing the two collections a second time.
            if (_isDisposed.CompareExchangeTo(true))
            {
                return;
            }

            _minorFont.Dispose();
            _majorFont.Dispose();
            Marshal.IfComObjectThenRelease(_com_fontScheme);
        }
    }
}
