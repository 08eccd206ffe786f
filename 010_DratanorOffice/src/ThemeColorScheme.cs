/*
 * Wraps an Office theme color scheme and hands out its colors as ThemeColor wrappers through a
 * ComSnapshotCollection. That collection is given three delegates: one to count colors, one to
 * fetch a COM color by index, and one to wrap it. Lookups by index and enumeration both go through
 * that collection, while Count reads the COM object directly. Dispose tears down the collection
 * before releasing the scheme.
 */
using System;
using System.Collections.Generic;
using Dratanor.Office.InteropServices;

namespace Dratanor.Office {
    internal sealed class ThemeColorScheme : IThemeColorScheme, IEnumerable<IThemeColor>, System.Collections.IEnumerable, IDisposable
    {
        private readonly Microsoft.Office.Core.ThemeColorScheme _com_colorScheme;
        private readonly IComRelease _comRelease;
        private readonly IDispatcherGuard _dispatcherGuard;
        private readonly ComSnapshotCollection<Microsoft.Office.Core.ThemeColor, ThemeColor> _snapshotCollection;
        private readonly Dratanor.Foundation.InterlockedBoolean _isDisposed = new Dratanor.Foundation.InterlockedBoolean(initialValue: false);

        internal ThemeColorScheme(
            Microsoft.Office.Core.ThemeColorScheme com_colorScheme,
            IComRelease comRelease,
            IDispatcherGuard dispatcherGuard)
        {
            if (null == com_colorScheme) throw new System.ArgumentNullException("com_colorScheme");

            _com_colorScheme = com_colorScheme;
            _comRelease = comRelease;
            _dispatcherGuard = dispatcherGuard;

            _snapshotCollection = new ComSnapshotCollection<Microsoft.Office.Core.ThemeColor, ThemeColor>(
                WrapThemeColor,
                GetCount,
                GetItem);
        }

        public int Count {
            get {
                try {
                    return _com_colorScheme.Count;
                }
                catch (System.Exception exception) {
                    throw ExceptionWrapper.WrapException(exception);
                }
            }
        }

        public IThemeColor Colors(ThemeColorSchemeIndex index)
        {
            try {
                // The index travels as an int through GetByIndex and is cast to
                // MsoThemeColorSchemeIndex in GetItem, so the public enum values must match
                // Office's. Any exception raised on that path is wrapped here.
                return _snapshotCollection.GetByIndex((int)index);
            }
            catch (System.Exception exception) {
                throw ExceptionWrapper.WrapException(exception);
            }
        }

        /// <summary>
        /// Disposes the underlying COM objects.
        /// </summary>
        public void Dispose()
        {
            _dispatcherGuard.CheckDispatcher();

            if (_isDisposed.CompareExchangeTo(true)) return;

            // The collection is built on colors fetched from this scheme, so it is disposed before
            // the scheme is released.
            _snapshotCollection.Dispose();
            _comRelease.IfComObjectThenRelease(_com_colorScheme);
        }

        /// <summary>
        /// Unlike Colors and Count, enumeration does not go through ExceptionWrapper.
        /// </summary>
        public System.Collections.Generic.IEnumerator<IThemeColor> GetEnumerator()
            => _snapshotCollection.GetEnumerator();

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
            => GetEnumerator();

        private int GetCount()
            => _com_colorScheme.Count;

        private Microsoft.Office.Core.ThemeColor GetItem(int index)
            => _com_colorScheme.Colors((Microsoft.Office.Core.MsoThemeColorSchemeIndex)index);

        /// <summary>
        /// Each wrapper shares this scheme's release and dispatcher helpers.
        /// </summary>
        private ThemeColor WrapThemeColor(Microsoft.Office.Core.ThemeColor com_themeColor)
            => new ThemeColor(com_themeColor, _comRelease, _dispatcherGuard);
    }
}
