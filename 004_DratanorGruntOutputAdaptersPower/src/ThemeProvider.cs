/*
 * Keeps one Theme per slide master of a presentation and answers theme lookups for pages. The
 * constructor builds a theme for every existing master, and insert and remove notifications keep
 * the dictionary in step. When a master raises ThemeChanged, its theme is replaced by one rebuilt
 * from the current color and font schemes. GetTheme resolves a page to its slide through the
 * binder resolver, so Initialize must be called before any lookup. A page whose master has no
 * entry gets the shared fallback theme.
 */
namespace Dratanor.Grunt.OutputAdapters.PowerPoint {
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Diagnostics.Contracts;
    using System.Windows.Media;
    using Events;
    using Library.Fonts;
    using Oak.Core.DocumentModel;
    using Oak.Core.Theming;
    using Dratanor.PowerPoint.Augmentation;
    using Dratanor.PowerPoint.Augmentation.Types;
    using V2.Theming;
    using Dratanor.Grunt.OutputAdapters.PowerPoint.Binders;
    using Dratanor.Logging;


    public sealed class ThemeProvider : IThemeProvider, IThemeSource {
        private const string c_defaultColorThemeName = "Default colors";
        private const string c_recentColorThemeName = "Recent colors";
        private const string c_standardColorThemeName = "Standard colors";
        /// <summary>
        /// Keyed by slide master; when a master's theme changes, its entry is replaced with a new
        /// Theme rather than edited.
        /// </summary>
        private readonly Dictionary<ISlideMaster, Theme> _themes = new Dictionary<ISlideMaster, Theme>();
        private readonly FallbackThemeProvider _fallbackThemeProvider;
        private readonly IPresentation _presentation; private readonly ISlideMasterCollection _slideMasters;
        private IBinderResolver _binderResolver;
        private EventSource<IThemeProvider, EventArgs> _defaultColorThemeChanged;
        private EventListener _listener;

        public ThemeProvider(IPresentation presentation)
        {
            _presentation = presentation ?? throw new ArgumentNullException(nameof(presentation));
            _slideMasters = presentation.SlideMasters;

            foreach (var slideMaster in _slideMasters)
            {
                AddSlideMaster(slideMaster);
            }

            _fallbackThemeProvider = new FallbackThemeProvider(presentation.ExtraColors);
        }

        /// <summary>
        /// Builds a Theme from the master's current color and font schemes plus standard and recent
        /// colors, stores it, and subscribes to the master's ThemeChanged. Dictionary.Add throws on
        /// a duplicate key, so a master must be removed before it is added again.
        /// </summary>
        private void AddSlideMaster(ISlideMaster slideMaster) {
            var standardColorTheme = new StandardColorTheme(c_standardColorThemeName);
            var defaultColorTheme = new DefaultColorTheme(c_defaultColorThemeName, slideMaster.Theme.ColorScheme);
            var recentColorTheme = new RecentColorTheme(c_recentColorThemeName, this._presentation.ExtraColors);
            var fontTheme = new FontTheme(slideMaster.Theme.FontScheme);

            var theme = new Theme(standardColorTheme, defaultColorTheme, recentColorTheme, fontTheme);

            _themes.Add(slideMaster, theme);

            _listener.SubscribeWeak<ISlideMaster, EventArgs>(slideMaster.ThemeChanged, SlideMasterOnThemeChanged);
        }

        private void RemoveSlideMaster(ISlideMaster slideMaster) {
            _listener.Unsubscribe<ISlideMaster, EventArgs>(slideMaster.ThemeChanged, SlideMasterOnThemeChanged);
            _themes.Remove(slideMaster);
        }

        /// <summary>
        /// Unsubscribing and removing first keep AddSlideMaster from throwing on the duplicate key
        /// and from adding a second subscription.
        /// </summary>
        private void SlideMasterOnThemeChanged(ISlideMaster sender, EventArgs args) {
            _listener.Unsubscribe<ISlideMaster, EventArgs>(sender.ThemeChanged, SlideMasterOnThemeChanged);
            _themes.Remove(sender);
            AddSlideMaster(sender);
        }

        [Obsolete("Binders should be resolved outside so the SlideMaster is already known (see issue #6904)")]
        public Theme GetTheme(PageKey pageKey) {
            var slide = _binderResolver.ResolvePageBinder(pageKey).Slide;

            if (!_themes.TryGetValue(slide.CustomLayout.SlideMaster, out var theme))
            {
                // A missing entry is logged and answered with the fallback theme rather than with
                // an exception.
                Logger.Log("Failed to find theme for SlideMaster", "");

                return _fallbackThemeProvider.GetTheme(pageKey);
            }

            return theme;
        }

        [Obsolete("Remove (see issue #6904")]
        public void Initialize(IBinderResolver binderResolver) {
            _binderResolver = binderResolver ?? throw new ArgumentNullException(nameof(binderResolver));
        }

        public void OnSlideMasterInserted(ISlideMaster slideMaster) {
            AddSlideMaster(slideMaster);
        }

        public void OnSlideMasterRemoved(ISlideMaster slideMaster) {
            RemoveSlideMaster(slideMaster);
        }
    }
}
