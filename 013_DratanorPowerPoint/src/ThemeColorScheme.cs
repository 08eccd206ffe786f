/*
 * Exposes a theme's color scheme as an indexed, enumerable set of ThemeColor wrappers. A
 * ComSnapshotCollection holds the wrappers and reaches COM through GetCount, GetItem and
 * WrapThemeColor, while Count reads the COM count directly. Colors turns the requested
 * ThemeColorSchemeIndex into an int for the snapshot collection, and GetItem turns that int back
 * into MsoThemeColorSchemeIndex for COM.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Dratanor.Foundation;
using Dratanor.Office;
using Dratanor.Office.InteropServices;
using Microsoft.Office.Core;

namespace Dratanor.PowerPoint
{
    internal sealed class ThemeColorScheme : IThemeColorScheme
    {
        private readonly Microsoft.Office.Core.ThemeColorScheme _com_colorScheme;
        private readonly ISharedServices _services;
        private readonly InterlockedBoolean _isDisposed = new InterlockedBoolean(false);
        private readonly ComSnapshotCollection<Microsoft.Office.Core.ThemeColor, ThemeColor> _snapshotCollection;

        internal ThemeColorScheme(Microsoft.Office.Core.ThemeColorScheme com_colorScheme, ISharedServices services)
        {
            _com_colorScheme = com_colorScheme ?? throw new ArgumentNullException(nameof(com_colorScheme));
            _services = services ?? throw new ArgumentNullException(nameof(services));
            _snapshotCollection = new ComSnapshotCollection<Microsoft.Office.Core.ThemeColor, ThemeColor>(
                WrapThemeColor,
                GetCount,
                GetItem);
        }

        public int Count
        {
            get
            {
                try
                {
                    return _com_colorScheme.Count;
                }
                catch (Exception e)
                {
                    throw ExceptionWrapper.WrapException(e);
                }
            }
        }

        /// <summary>
        /// Handed to the snapshot collection with no wrapping of its own; its exceptions reach
        /// callers through the snapshot method that called it, which Colors wraps and GetEnumerator
        /// does not.
        /// </summary>
        private int GetCount()
        {
            return _com_colorScheme.Count;
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// The int round trip keeps the numeric value: a request for the index with value n reaches
        /// COM as MsoThemeColorSchemeIndex n, so both enums must number their entries alike.
        /// </summary>
        private Microsoft.Office.Core.ThemeColor GetItem(int index)
        {
            return _com_colorScheme.Colors((MsoThemeColorSchemeIndex) index);
        }

        private ThemeColor WrapThemeColor(Microsoft.Office.Core.ThemeColor com_themeColor)
        {
            return new ThemeColor(com_themeColor, _services);
        }

        public IThemeColor Colors(ThemeColorSchemeIndex index)
        {
            try
            {
                return _snapshotCollection.GetByIndex((int) index);
            }
            catch (Exception e)
            {
                throw ExceptionWrapper.WrapException(e);
            }
        }

        /// <summary>
        /// Disposes the snapshot collection before releasing the scheme's own COM reference, and
        /// does so only on the first call.
        /// </summary>
        public void Dispose()
        {
            _services.DispatcherGuard.CheckDispatcher();

            if (_isDisposed.CompareExchangeTo(true))
            {
                return;
            }

            _snapshotCollection.Dispose();
            Marshal.IfComObjectThenRelease(_com_colorScheme);
        }

        public IEnumerator<IThemeColor> GetEnumerator()
        {
            return _snapshotCollection.GetEnumerator();
        }
    }
}
