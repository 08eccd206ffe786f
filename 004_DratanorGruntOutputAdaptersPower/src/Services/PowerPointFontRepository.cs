/*
 * Serves the font families loaded from the first document window that has a handle, held in an
 * immutable container of a DisplayName-sorted list plus a key lookup. Every Fonts read reloads and
 * folds the result in, while ResolveReference answers from the lookup and reloads only on a miss.
 * Each change builds a new container and replaces the field, so list and lookup move together.
 */
namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Services
{
    using System;
    using System.Collections.Immutable;
    using System.Linq;
    using Library.Extensions;
    using global::Grunt.Chromatics;
    using Foundation;
    using Library.Serializable.Typography;
    using Oak.Core;
    using Oak.Core.OptionProviders;
    using Oak.Core.Resources;
    using IFontRepository = Oak.Core.Resources.IFontRepository;

    public sealed class PowerPointFontRepository : IFontRepository
    {
        private readonly IWindowBinderManager _windowBinderManager;
        private readonly IWindowFontLoader _windowFontLoader;
        /// <summary>
        /// Null until the first Fonts read or ResolveReference call; after that it is only
        /// replaced, never cleared.
        /// </summary>
        private Container _container;

        public PowerPointFontRepository(IWindowFontLoader windowFontLoader, IWindowBinderManager windowBinderManager)
        {
            this._windowFontLoader = windowFontLoader;
            this._windowBinderManager = windowBinderManager;
        }

        public ImmutableArray<SystemFontFamilyReference> Fonts
        {
            get
            {
                var activeFonts = this.GetActiveFonts();

                if (this._container == null)
                {
                    this._container = Container.Create(activeFonts);
                }
                else
                {
                    // Merging keeps fonts from earlier reads that the new load lacks, so the list
                    // only grows: new fonts come first in DisplayName order, older leftovers
                    // follow.
                    this._container = this._container.Merge(Container.Create(activeFonts));
                }

                return this._container.Fonts;
            }
        }

        private ImmutableArray<SystemFontFamilyReference> GetActiveFonts()
        {
            // If no binder has a nonzero handle, FirstOrDefault yields IntPtr.Zero and that is
            // what the loader receives.
            var firstDocumentWindow = this._windowBinderManager.WindowBinders.Select(x => x.DocumentWindow.Handle).Where(x => x != IntPtr.Zero).FirstOrDefault();
            var fontFamilies = this._windowFontLoader.LoadFonts(firstDocumentWindow);
            var references = fontFamilies.Select(SystemFontFamilyReference.Create).ToImmutableArray();

            return references;
        }

        public Maybe<SystemFontFamilyReference> ResolveReference(FontFamilyKey key)
        {
            if (key == FontFamilyKey.Invalid || key == FontFamilyKey.ResolveFromPresentation)
            {
                return Maybe<SystemFontFamilyReference>.Empty;
            }

            if (this._container == null)
            {
                this._container = Container.Create(this.GetActiveFonts());
            }

            if (this._container.Cache.TryGetValue(key, out var existingReference))
            {
                return existingReference;
            }

            // On a miss the fonts are reloaded but only the match is kept; the rest of that load
            // is not merged.
            var reference = this.GetActiveFonts().Where(x => x.Key == key).FirstOrDefault();

            // The key is cached even when nothing matched (reference null), so later lookups of it
            // hit the cache instead of reloading; a later Fonts read can replace that entry.
            this._container = this._container.Append(key, reference);

            return reference;
        }

        private sealed class Container
        {
            public static Container Create(ImmutableArray<SystemFontFamilyReference> fontFamilies)
            {
                var fonts = fontFamilies.OrderBy(x => x.DisplayName).ForceEvaluation().ToImmutableArray();
                // Keys must be distinct within one load, since ToImmutableDictionary throws on a
                // duplicate key.
                var cache = fonts.ToImmutableDictionary(x => x.Key, x => x);
                return new Container(fonts, cache);
            }

            private Container(ImmutableArray<SystemFontFamilyReference> fonts, ImmutableDictionary<FontFamilyKey, SystemFontFamilyReference> cache)
            {
                this.Fonts = fonts;
                this.Cache = cache;
            }

            public ImmutableDictionary<FontFamilyKey, SystemFontFamilyReference> Cache { get; }

            public ImmutableArray<SystemFontFamilyReference> Fonts { get; }

            public Container Append(FontFamilyKey key, SystemFontFamilyReference fontFamilyReference)
            {
                // A null reference is cached but not listed, and a found one is added at the end,
                // outside the sort order.
                var fonts = fontFamilyReference == null ? this.Fonts : this.Fonts.Add(fontFamilyReference);
                var cache = this.Cache.SetItem(key, fontFamilyReference);

                return new Container(fonts, cache);
            }

            public Container Merge(Container other)
            {
                var fonts = other.Fonts.Concat(this.Fonts).DistinctBy(x => x.Key).ToImmutableArray();
                var cache = this.Cache.SetItems(other.Cache);

                return new Container(fonts, cache);
            }
        }
    }
}
