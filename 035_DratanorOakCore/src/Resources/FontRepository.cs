/*
 * Serves the installed font families sorted by display name and resolves a font key to its entry.
 * Loading waits inside a thread-safe Lazy container until the first access to Fonts or
 * ResolveReference. Preload can build it earlier on a pool thread.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Dratanor.Foundation;
using Dratanor.Library;
using Dratanor.Oak.Core.OptionProviders;

namespace Dratanor.Oak.Core.Resources
{
  public sealed class FontRepository : IFontRepository, IPreloadable
  {
    private sealed class Container
    {
      public Container(IFontLoader loader)
      {
        Fonts = loader.LoadFonts()
          .Select(f => SystemFontFamilyReference.Create(f))
          .OrderBy(x => x.DisplayName)
          .ToImmutableArray();
        // Each key maps to its position in the sorted array. For example, sorted [Arial, Calibri]
        // gives Arial's key → 0 and Calibri's key → 1. Two fonts with the same key would make
        // ToImmutableDictionary throw.
        Lookup = Fonts.Select((f, i) => new KeyValuePair<FontFamilyKey, int>(f.Key, i)).ToImmutableDictionary();
      }

      public ImmutableArray<SystemFontFamilyReference> Fonts { get; }
      public ImmutableDictionary<FontFamilyKey, int> Lookup { get; }
    }

    public FontRepository(IFontLoader fontLoader)
    {
      if (fontLoader == null) {
        throw new ArgumentNullException(nameof(fontLoader));
      }
      // ExecutionAndPublication lets only one thread run the loader. An exception from it is
      // cached and rethrown on every later access.
      _container = new Lazy<Container>(() => new Container(fontLoader), LazyThreadSafetyMode.ExecutionAndPublication);
    }

    public ImmutableArray<SystemFontFamilyReference> Fonts => _container.Value.Fonts;

    public Task Preload(CancellationToken cancellationToken) => Task.Run(() => PreloadCore(), cancellationToken);

    public Maybe<SystemFontFamilyReference> ResolveReference(FontFamilyKey key)
    {
      // These two sentinel keys are answered with empty before the container is touched, so they
      // never force the fonts to load.
      if (key == FontFamilyKey.Invalid || key == FontFamilyKey.ResolveFromPresentation) {
        return Maybe<SystemFontFamilyReference>.Empty;
      }

      var container = _container.Value;
      if (container.Lookup.TryGetValue(key, out var index)) {
        return container.Fonts[index];
      }
      return Maybe<SystemFontFamilyReference>.Empty;
    }

    private void PreloadCore()
    {
      // Any as of yet uninitialized things, such as initialization of `_container` here.
      var _ = _container.Value;
    }

    private readonly Lazy<Container> _container;
  }
}
