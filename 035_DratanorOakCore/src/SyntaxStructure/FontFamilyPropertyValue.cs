/*
 * Resolves a font family property from a key. FontFamilyPropertyValue holds a key and an origin,
 * and asks the ambient context to resolve or validate that key as an external reference.
 * FontResolver implements the matching resolver interface by looking keys up in a font repository.
 * In both of its lookups, the special key ResolveFromPresentation is first replaced by the theme
 * font key, so validation and resolution agree on which font is meant.
 */
using System;
using Dratanor.Foundation;
using Dratanor.Library.Serializable.Typography;
using Dratanor.Oak.Core.OptionProviders;
using Dratanor.Oak.Core.Resources;
using IFontRepository = Dratanor.Oak.Core.Resources.IFontRepository;

namespace Dratanor.Oak.Core.SyntaxStructure;

public sealed class FontFamilyPropertyValue
   : ISyntaxPropertyValidationValue<ImmutableFontFamily>
{
   private readonly FontFamilyKey _fontKey;
   private readonly PropertyOrigin _origin;

   public FontFamilyPropertyValue(
      FontFamilyKey     fontKey,
      PropertyOrigin origin)
   {
      _fontKey = fontKey;
      _origin = origin;
   }

   public ITraceableValue<ImmutableFontFamily> ResolveValue(
      ISyntaxAmbientContext ambientContext,
      ISyntaxChainedValueResolver<ImmutableFontFamily> chainedProperty,
      ISyntaxPropertyCollection properties,
      ISyntaxCalculationResultCollection calculations)
   {
      // The resolved family is tagged with the origin given at construction, so its source can be
      // traced later.
      return new TraceableValue<ImmutableFontFamily>(
         ambientContext.ResolveExternalReference<FontFamilyKey, ImmutableFontFamily>(_fontKey), _origin);
   }

   public bool Validate(ISyntaxAmbientContext ambientContext) =>
      ambientContext.ValidateExternalReference<FontFamilyKey, ImmutableFontFamily>(_fontKey);
}

public sealed class FontResolver
   : ISyntaxExternalReferenceResolver<FontFamilyKey, ImmutableFontFamily>
{
   private readonly IFontRepository _fontRepository;
   private readonly FontFamilyKey _themeFontFamilyKey;

   public FontResolver(
      IFontRepository fontRepository, FontFamilyKey themeFontFamilyKey)
   {
      _fontRepository = fontRepository ?? throw new ArgumentNullException(nameof(fontRepository));
      _themeFontFamilyKey = themeFontFamilyKey;
   }

   /// <summary>
   /// Throws InvalidOperationException for a key the repository cannot resolve; ValidateReference
   /// applies the same key substitution and can be checked first.
   /// </summary>
   public ImmutableFontFamily ResolveReference(FontFamilyKey key)
   {
      // Special case: replace key with the theme font key.
      if (key == FontFamilyKey.ResolveFromPresentation)
         key = _themeFontFamilyKey;

      Maybe<SystemFontFamilyReference> reference = _fontRepository.ResolveReference(key);

      if (!reference.HasValue)
         throw new InvalidOperationException($"Unknown font family key: [{key}]");

      return reference.Value.FontFamily;
   }

   public bool ValidateReference(FontFamilyKey key)
   {
      if (key == FontFamilyKey.ResolveFromPresentation)
         key = _themeFontFamilyKey;

      // Reports an unknown key as false instead of throwing.
      return _fontRepository.ResolveReference(key).HasValue;
   }
}
