/*
 * Supplies session font repositories for presentations. One factory returns a repository that
 * lists the presentation's own font families before the system repository's fonts and checks them
 * first when resolving keys. The other factory ignores the presentation and returns a fallthrough
 * repository over the system fonts. Presentation fonts are read on first use and then kept for the
 * lifetime of the repository.
 */
using System;
using System.Collections.Immutable;
using System.Linq;
using Dratanor.Foundation;
using Dratanor.Logging;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.OptionProviders;
using Dratanor.Oak.Core.Resources;
using IFontRepository = Dratanor.Oak.Core.Resources.IFontRepository;
using Dratanor.Library.Serializable.Typography;
using Dratanor.PowerPoint.Augmentation;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Services
{
    public class PresentationSessionFontRepositoryFactory : ISessionFontRepositoryFactory
    {
        private readonly IFontRepository _fontRepository;

        public PresentationSessionFontRepositoryFactory(IFontRepository fontRepository)
        {
            _fontRepository = fontRepository;
        }
        
        public ISessionFontRepository Create(IPresentation presentation)
        {
            return new PresentationFontRepository(_fontRepository, presentation);
        }
    }

    public class EmpytySessionFontRepositoryFactory : ISessionFontRepositoryFactory
    {
        private readonly IFontRepository _fontRepository;

        public EmpytySessionFontRepositoryFactory(IFontRepository fontRepository)
        {
            _fontRepository = fontRepository;
        }

        public ISessionFontRepository Create(IPresentation presentation)
        {
            // The presentation argument is not used here.
            return new FallthroughSessionFontRepository(_fontRepository);
        }
    }
    
    public class PresentationFontRepository : ISessionFontRepository
    {
        private readonly IFontRepository _fontRepository;
        private readonly IPresentation _presentation;

        /// <summary>
        /// Built by whichever of Fonts or ResolveReference runs first, and never rebuilt. Fonts
        /// added to the presentation afterwards are not seen.
        /// </summary>
        private Container _container;

        public PresentationFontRepository(IFontRepository fontRepository, IPresentation presentation)
        {
            _fontRepository = fontRepository;
            _presentation = presentation;
        }
        
        public ImmutableArray<SystemFontFamilyReference> Fonts
        {
            get
            {
                if (_container == null)
                { _container = Container.Create(GetActiveFonts()); }

                // The presentation fonts come first, sorted by display name, followed by the
                // system fonts in their own order. Duplicates between the two lists are kept.
                return _container.Fonts.Concat(_fontRepository.Fonts).ToImmutableArray();
            }
        }

        public IFontRepository SystemFonts => _fontRepository;

        private ImmutableArray<SystemFontFamilyReference> GetActiveFonts()
        {
            try
            {
                // Fonts with a null name are dropped, and each remaining name becomes a system
                // family reference.
                return _presentation.Fonts
                    .Select(x => x.Name)
                    .ExceptNulls()
                    .Select(x => new ImmutableFontFamily(x))
                    .Select(SystemFontFamilyReference.Create)
                    .ToImmutableArray();
            }
            catch (Exception e)
            {
                // Any failure while reading the presentation gives an empty list. That empty
                // container is cached, so the repository then acts like the plain system one.
                Logger.Log(e);
                return ImmutableArray<SystemFontFamilyReference>.Empty;
            }
        }

        public Maybe<SystemFontFamilyReference> ResolveReference(FontFamilyKey key)
        {
            // These two keys always resolve to empty, without consulting either the presentation
            // or the system repository.
            if (key == FontFamilyKey.Invalid || key == FontFamilyKey.ResolveFromPresentation)
            { return Maybe<SystemFontFamilyReference>.Empty; }

            if (_container == null)
            { _container = Container.Create(GetActiveFonts()); }

            // A key found among the presentation fonts wins over the system repository's entry for
            // that key.
            if (_container.Cache.TryGetValue(key, out var cachedValue))
            { return cachedValue; }

            return _fontRepository.ResolveReference(key);
        }
        
        private sealed class Container
        {
            public static Container Create(ImmutableArray<SystemFontFamilyReference> fontFamilies)
            {
                // Sorting happens once here, so Fonts does not sort again on each read.
                var fonts = fontFamilies.OrderBy(x => x.DisplayName).ToImmutableArray();

                // Duplicate keys make ToImmutableDictionary throw, and this call runs outside the
                // try in GetActiveFonts.
                var cache = fonts.ToImmutableDictionary(x => x.Key, x => x);

                return new Container(fonts, cache);                
            }

            private Container(
                ImmutableArray<SystemFontFamilyReference> fonts,
                ImmutableDictionary<FontFamilyKey, SystemFontFamilyReference> cache)
            {
                Fonts = fonts;
                Cache = cache;
            }

            public ImmutableDictionary<FontFamilyKey, SystemFontFamilyReference> Cache { get; }

            public ImmutableArray<SystemFontFamilyReference> Fonts { get; }
        }
    }
}
