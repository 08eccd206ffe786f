/*
 * Wraps an Office theme COM object and exposes its color and font schemes as wrappers. The
 * constructor builds both wrappers eagerly, using the same release and dispatcher helpers.
 */
using Dratanor.Office.InteropServices;
namespace Dratanor.Office {
    public sealed class Theme : ITheme, System.IDisposable
    {
        private readonly ThemeColorScheme _colorScheme;
        private readonly Microsoft.Office.Core.OfficeTheme _com_officeTheme;
        private readonly IComRelease _comRelease;
        private readonly IDispatcherGuard _dispatcherGuard;
        private readonly FontScheme _fontScheme;
        /// <summary>
        /// Checked and set by Dispose; when CompareExchangeTo returns true, Dispose stops before
        /// releasing anything.
        /// </summary>
        private readonly Dratanor.Foundation.InterlockedBoolean _isDisposed = new Dratanor.Foundation.InterlockedBoolean(initialValue: false);

        public IThemeColorScheme ColorScheme => _colorScheme;
        public IThemeFontScheme FontScheme => _fontScheme;

        public Theme(
            Microsoft.Office.Core.OfficeTheme com_officeTheme, 
            IComRelease comRelease, 
            IDispatcherGuard dispatcherGuard)
        {
            if (null == com_officeTheme) throw new System.ArgumentNullException("com_officeTheme");

            _com_officeTheme = com_officeTheme;
            _comRelease = comRelease;
            _dispatcherGuard = dispatcherGuard;

            _colorScheme = new ThemeColorScheme(com_officeTheme.ThemeColorScheme, comRelease, dispatcherGuard);
            _fontScheme = new FontScheme(com_officeTheme.ThemeFontScheme, comRelease, dispatcherGuard);
        }

        /// <summary>
        /// Disposes the underlying COM objects.
        /// </summary>
        public void Dispose()
        {
            // The dispatcher check runs before the disposed test, so a repeated Dispose still goes
            // through it.
            _dispatcherGuard.CheckDispatcher();

            if (_isDisposed.CompareExchangeTo(true)) return;

            // The two schemes wrap objects read from this theme, so they are disposed before the
            // theme's own COM reference is released.
            _colorScheme.Dispose();
            _fontScheme.Dispose();
            _comRelease.IfComObjectThenRelease(_com_officeTheme);
}
}
}
