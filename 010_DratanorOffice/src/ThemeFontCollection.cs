/*
 * Wraps an Office theme font collection and exposes its Latin, complex script and East Asian
 * fonts. Each font is held in a LazyDisposableComObject given a delegate to fetch the COM font and
 * one to wrap it in ThemeFont. The constructor only builds those holders; Item is not called on
 * the COM collection until a holder invokes its fetch delegate. Item maps the public language
 * index to the matching holder, and Dispose disposes all three holders before releasing the
 * collection itself.
 */
using System;
using Dratanor.Office.InteropServices;

namespace Dratanor.Office {
    internal sealed class ThemeFontCollection : IThemeFontCollection, IDisposable
    {
        private readonly Microsoft.Office.Core.ThemeFonts _com_themeFonts;
        private readonly IComRelease _comRelease;
        private readonly IDispatcherGuard _dispatcherGuard;
        private readonly LazyDisposableComObject<Microsoft.Office.Core.ThemeFont, ThemeFont> _themeComplexScript;
        private readonly Dratanor.Foundation.InterlockedBoolean _isDisposed = new Dratanor.Foundation.InterlockedBoolean(initialValue: false);
        private readonly LazyDisposableComObject<Microsoft.Office.Core.ThemeFont, ThemeFont> _themeEastAsian;
        private readonly LazyDisposableComObject<Microsoft.Office.Core.ThemeFont, ThemeFont> _themeLatin;

        public ThemeFontCollection(Microsoft.Office.Core.ThemeFonts com_themeFonts,
            IComRelease comRelease,
            IDispatcherGuard dispatcherGuard)
        {
            if (null == com_themeFonts) throw new System.ArgumentNullException("com_themeFonts");

            _com_themeFonts = com_themeFonts;
            _comRelease = comRelease;
            _dispatcherGuard = dispatcherGuard;

            // The fetch delegate reads the field while the wrap delegate uses the constructor
            // arguments; both refer to the same release and dispatcher objects.
            _themeLatin = new LazyDisposableComObject<Microsoft.Office.Core.ThemeFont, ThemeFont>(
                () => _com_themeFonts.Item(Microsoft.Office.Core.MsoFontLanguageIndex.msoThemeLatin),
                (com_themeFont) => new ThemeFont(com_themeFont, comRelease, dispatcherGuard),
                dispatcherGuard);

            _themeComplexScript = new LazyDisposableComObject<Microsoft.Office.Core.ThemeFont, ThemeFont>(
                () => _com_themeFonts.Item(Microsoft.Office.Core.MsoFontLanguageIndex.msoThemeComplexScript),
                (com_themeFont) => new ThemeFont(com_themeFont, comRelease, dispatcherGuard),
                dispatcherGuard);

            _themeEastAsian = new LazyDisposableComObject<Microsoft.Office.Core.ThemeFont, ThemeFont>(
                () => _com_themeFonts.Item(Microsoft.Office.Core.MsoFontLanguageIndex.msoThemeEastAsian),
                (com_themeFont) => new ThemeFont(com_themeFont, comRelease, dispatcherGuard),
                dispatcherGuard);
        }

        /// <summary>
        /// Read live from COM, independent of which fonts have been fetched.
        /// </summary>
        public int Count {
            get {
                try {
                    return _com_themeFonts.Count;
                }
                catch (System.Exception exception) {
                    throw ExceptionWrapper.WrapException(exception);
                }
            }
        }

        /// <summary>
        /// Disposes the underlying COM objects.
        /// </summary>
        public void Dispose()
        {
            _dispatcherGuard.CheckDispatcher();

            if (_isDisposed.CompareExchangeTo(true)) return;
            
            // All three holders are disposed whether or not their font was ever requested, and
            // before the collection's COM reference is released.
            _themeLatin.Dispose();
            _themeComplexScript.Dispose();
            _themeEastAsian.Dispose();
            _comRelease.IfComObjectThenRelease(_com_themeFonts);
        }

        /// <summary>
        /// For example, ThemeEastAsian goes to the third holder, whose fetch delegate asks COM for
        /// msoThemeEastAsian.
        /// </summary>
        public IThemeFont Item(FontLanguageIndex fontLanguageIndex) 
        {
            try {
                switch (fontLanguageIndex) {
                    case FontLanguageIndex.ThemeLatin:
                        return _themeLatin.GetValue();
                    case FontLanguageIndex.ThemeComplexScript:
                        return _themeComplexScript.GetValue();
                    case FontLanguageIndex.ThemeEastAsian:
                        return _themeEastAsian.GetValue();
                        // Any other value throws NotSupportedException, which the catch below
                        // wraps like a COM failure, so callers see the wrapped form.
                        default: throw new System.NotSupportedException("Unsupported FontLanguageIndex");
                }
            }
            catch (System.Exception exception) {
                throw ExceptionWrapper.WrapException(exception);
            }
        }
}
}
