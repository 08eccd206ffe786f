/*
 * Exposes a set of theme fonts with a separate ThemeFont for each of the Latin, complex script and
 * East Asian slots. Each slot is a LazyDisposableComObject whose factory asks COM for that slot
 * and wraps the result. Item picks the slot by FontLanguageIndex. Count reads the COM count
 * directly and does not depend on the three slots. Dispose disposes all three slots before it
 * releases the COM collection.
 */
using System;
using Dratanor.Foundation;
using Dratanor.Office;
using Dratanor.Office.InteropServices;

namespace Dratanor.PowerPoint
{
    internal sealed class ThemeFontCollection : IThemeFontCollection
    {
        private readonly Microsoft.Office.Core.ThemeFonts _com_themeFonts;
        private readonly LazyDisposableComObject<Microsoft.Office.Core.ThemeFont, ThemeFont> _themeComplexScript;
        private readonly LazyDisposableComObject<Microsoft.Office.Core.ThemeFont, ThemeFont> _themeEastAsian;
        private readonly LazyDisposableComObject<Microsoft.Office.Core.ThemeFont, ThemeFont> _themeLatin;
        private readonly ISharedServices _services;
        private readonly InterlockedBoolean _isDisposed = new InterlockedBoolean(false);

        public ThemeFontCollection(Microsoft.Office.Core.ThemeFonts com_themeFonts, ISharedServices services)
        {
            _com_themeFonts = com_themeFonts ?? throw new ArgumentNullException(nameof(com_themeFonts));
            _services = services ?? throw new ArgumentNullException(nameof(services));
            // The constructor only builds the lambdas; the COM Item call for a slot runs when
            // LazyDisposableComObject invokes them, and each slot keeps its own wrapper.
            _themeLatin = new LazyDisposableComObject<Microsoft.Office.Core.ThemeFont, ThemeFont>(
                () => _com_themeFonts.Item(Microsoft.Office.Core.MsoFontLanguageIndex.msoThemeLatin),
                com_themeFont => new ThemeFont(com_themeFont, _services), 
                _services.DispatcherGuard);
            _themeComplexScript = new LazyDisposableComObject<Microsoft.Office.Core.ThemeFont, ThemeFont>(
                () => _com_themeFonts.Item(Microsoft.Office.Core.MsoFontLanguageIndex.msoThemeComplexScript),
                com_themeFont => new ThemeFont(com_themeFont, _services),
                _services.DispatcherGuard);
            _themeEastAsian = new LazyDisposableComObject<Microsoft.Office.Core.ThemeFont, ThemeFont>(
                () => _com_themeFonts.Item(Microsoft.Office.Core.MsoFontLanguageIndex.msoThemeEastAsian),
                com_themeFont => new ThemeFont(com_themeFont, _services),
                _services.DispatcherGuard);
        }

        /// <summary>
        /// Comes from COM on each read, so it need not match the three slots this class exposes.
        /// </summary>
        public int Count
        {
            get
            {
                try
                {
                    return _com_themeFonts.Count;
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

            if (_isDisposed.CompareExchangeTo(true))
            {
                return;
            }

            // The slots are disposed in Latin, complex script, East Asian order and before the
            // collection itself, so their COM fonts are released while the parent reference is
            // still held.
            _themeLatin.Dispose();
            _themeComplexScript.Dispose();
            _themeEastAsian.Dispose();

            Marshal.IfComObjectThenRelease(_com_themeFonts);
        }

        public IThemeFont Item(FontLanguageIndex fontLanguageIndex)
        {
            try
            {
                // Only the three supported values map to a slot. Any other value throws
                // NotSupportedException, which is inside the try and so also goes through
                // ExceptionWrapper.WrapException.
                switch (fontLanguageIndex)
                {
                    case FontLanguageIndex.ThemeLatin:
                        return _themeLatin.GetValue();
                    case FontLanguageIndex.ThemeComplexScript:
                        return _themeComplexScript.GetValue();
                    case FontLanguageIndex.ThemeEastAsian:
                        return _themeEastAsian.GetValue();
                    default:
                        throw new NotSupportedException("Unsupported " + nameof(FontLanguageIndex));
                }
            }
            catch (Exception e)
            {
                throw ExceptionWrapper.WrapException(e);
            }
        }
    }
}
