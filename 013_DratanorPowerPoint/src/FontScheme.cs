using System;
using Dratanor.Foundation;
using Dratanor.Office;
using Dratanor.Office.InteropServices;

namespace Dratanor.PowerPoint
{
    /// <summary>
    /// Wraps a theme font scheme. Both font collections are created eagerly in the constructor and
    /// live as long as this object.
    /// </summary>
    internal sealed class FontScheme : IThemeFontScheme
    {
        private readonly Microsoft.Office.Core.ThemeFontScheme _com_fontScheme;
        private readonly ThemeFontCollection _majorFont;
        private readonly ThemeFontCollection _minorFont;
        private readonly ISharedServices _services;
        private readonly InterlockedBoolean _isDisposed = new InterlockedBoolean(false);

        public FontScheme(Microsoft.Office.Core.ThemeFontScheme com_fontScheme, ISharedServices services)
        {
            _com_fontScheme = com_fontScheme ?? throw new ArgumentNullException(nameof(com_fontScheme));
            _services = services ?? throw new ArgumentNullException(nameof(services));
            // Both the major and minor collections are created here, so a failure in either one
            // escapes from the constructor untranslated.
            _majorFont = new ThemeFontCollection(_com_fontScheme.MajorFont, services);
            _minorFont = new ThemeFontCollection(_com_fontScheme.MinorFont, services);
        }

        public IThemeFontCollection MajorFont => _majorFont;

        public IThemeFontCollection MinorFont => _minorFont;

        public void Dispose()
        {
            _services.DispatcherGuard.CheckDispatcher();

            if (_isDisposed.CompareExchangeTo(true))
            {
                return;
            }

            // The child collections are disposed before the scheme's own interop object is
            // released.
            _minorFont.Dispose();
            _majorFont.Dispose();
            Marshal.IfComObjectThenRelease(_com_fontScheme);
        }
    }
}
