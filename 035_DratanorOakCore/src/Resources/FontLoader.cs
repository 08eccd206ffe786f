/*
 * Enumerates the fonts installed on the machine once and returns that same immutable list on later
 * calls, keeping only families that report a non-blank name. The lock serializes callers, so a
 * second caller waits for the first enumeration instead of starting its own.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Drawing;
using System.Drawing.Text;
using Dratanor.Foundation;
using Dratanor.Library.Serializable.Typography;

namespace Dratanor.Oak.Core.Resources
{
  public sealed class FontLoader : IFontLoader
  {
    public IEnumerable<ImmutableFontFamily> LoadFonts()
    {
      lock (_lock) {
        // When CompareExchangeTo reports the flag as already true, the list built by an earlier
        // call is returned without enumerating again.
        if (_loaded.CompareExchangeTo(true))
          return _fonts;

        var builder = ImmutableList.CreateBuilder<ImmutableFontFamily>();
        var fonts = new InstalledFontCollection();
        foreach (var family in fonts.Families) {
          var loaded = LoadFontFamily(family);
          if (loaded.HasValue)
            builder.Add(loaded.Value);
        }
        _fonts = builder.ToImmutable();
        return _fonts;
      }
    }

    private Maybe<ImmutableFontFamily> LoadFontFamily(FontFamily nativeFontFamily)
    {
      if (nativeFontFamily == null)
        throw new ArgumentNullException(nameof(nativeFontFamily));

      // Language 0 asks for the neutral-language family name. A blank result yields an empty
      // Maybe, and that family is left out of the list.
      string fontFamily = nativeFontFamily.GetName(language: 0);
      if (string.IsNullOrWhiteSpace(fontFamily))
        return Maybe<ImmutableFontFamily>.Empty;

      return new ImmutableFontFamily(fontFamily);
    }

    private readonly InterlockedBoolean _loaded = new InterlockedBoolean(initialValue: false);
    private readonly object _lock = new object();
    private ImmutableList<ImmutableFontFamily> _fonts = ImmutableList<ImmutableFontFamily>.Empty;
  }
}
