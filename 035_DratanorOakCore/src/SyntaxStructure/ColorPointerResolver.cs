using Dratanor.Data.Infrastructure;
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.Plotting.Modules;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.Theming;
using Dratanor.Oak.Core.Theming.Colors;
using Grunt.Chromatics;

namespace Dratanor.Oak.Core.SyntaxStructure;

/// <summary>
/// Turns colour pointers into concrete colours. There are two kinds of entry point: one with the
/// full property pipeline, and a context-free one for pointers that need only the ambient context.
/// </summary>
public static class ColorPointerResolver
{
    /// <summary>
    /// Resolves an IColorPointer to a concrete Grunt.Chromatics.Color,
    /// including alpha, high-contrast, binding and external reference pointers.
    /// </summary>
    public static Color Resolve(
        IColorPointer pointer,
        ISyntaxAmbientContext ambientContext,
        ISyntaxChainedValueResolver<Color> chainedProperty,
        ISyntaxPropertyCollection properties,
        ISyntaxCalculationResultCollection calculations
    ) =>
        pointer switch
        {
            AlphaColorPointer alpha => ApplyAlpha(
                Resolve(alpha.Inner, ambientContext, chainedProperty, properties, calculations),
                alpha.Alpha),
            ILocalColorPointer local => LocalColorResolver.ResolveReference(local),
            HighContrastColorPointer =>
                HighContrastValueResolver.ResolveValue(
                    ambientContext, chainedProperty, properties, calculations, null, null),
            PaletteHighContrastColorPointer phjc =>
                HighContrastValueResolver.ResolveValue(
                    ambientContext, chainedProperty, properties, calculations, phjc.DarkColor, phjc.LightColor),
            BindingColorPointer bc =>
                bc.Strategy.ResolveValue(ambientContext, chainedProperty, properties, calculations),
            IExternalColorPointer ext =>
                ambientContext.ResolveExternalReference<IExternalColorPointer, Color>(ext),
            _ => throw new NotSupportedException($"Unsupported pointer type: {pointer.GetType()}")
        };

    /// <summary>
    /// Resolves an IColorPointer that does NOT require syntax property pipeline context.
    /// Throws NotSupportedException if the pointer type requires the full pipeline.
    /// </summary>
    public static Color Resolve(
        IColorPointer pointer,
        ISyntaxAmbientContext ambientContext
    ) =>
        pointer switch
        {
            AlphaColorPointer alpha => ApplyAlpha(
                Resolve(alpha.Inner, ambientContext),
                alpha.Alpha),
            ILocalColorPointer local => LocalColorResolver.ResolveReference(local),
            IExternalColorPointer ext =>
                ambientContext.ResolveExternalReference<IExternalColorPointer, Color>(ext),
            _ => throw new NotSupportedException($"Unsupported pointer type: {pointer.GetType()}")
        };

    /// <summary>
    /// Tries to resolve an IColorPointer that does NOT require syntax property pipeline context.
    /// Returns null if the pointer type requires the full pipeline.
    /// </summary>
    public static Color? TryResolve(
        IColorPointer pointer,
        ISyntaxAmbientContext ambientContext
    ) =>
        pointer switch
        {
            AlphaColorPointer alpha =>
                TryResolve(alpha.Inner, ambientContext) is { } innerColor
                    ? ApplyAlpha(innerColor, alpha.Alpha)
                    : null,
            ILocalColorPointer local => LocalColorResolver.ResolveReference(local),
            IExternalColorPointer ext =>
                ambientContext.ResolveExternalReference<IExternalColorPointer, Color>(ext),
            _ => null
        };

    // Only apply alpha when the inner color is not fully transparent (A!=0);
    // fully transparent colors are returned unchanged.
    private static Color ApplyAlpha(Color inner, byte alpha) =>
        inner.A != 0 ? inner.WithA(alpha) : inner;

    /// <summary>
    /// Validates whether a color pointer can be resolved in the given context.
    /// Alpha pointers are validated through their inner pointer.
    /// </summary>
    public static bool Validate(
        IColorPointer pointer,
        ISyntaxAmbientContext ambientContext
    ) =>
        pointer switch
        {
            AlphaColorPointer alpha => Validate(alpha.Inner, ambientContext),
            ILocalColorPointer => true,
            HighContrastColorPointer => true,
            PaletteHighContrastColorPointer => true,
            BindingColorPointer => true,
            IExternalColorPointer ext =>
                ambientContext.ValidateExternalReference<IExternalColorPointer, Color>(ext),
            _ => throw new NotSupportedException($"Unsupported pointer type: {pointer.GetType()}")
        };
}
