using Grunt.Chromatics;
using Dratanor.Oak.Core.Theming;

namespace Dratanor.Oak.Core.SyntaxStructure;

/// <summary>
/// Property value that stores a colour pointer and resolves it on demand, tagging the result with
/// where it came from.
/// </summary>
public sealed class ColorPropertyValue : ISyntaxPropertyValidationValue<Color>
{
    /// <summary>
    /// Resolves a color pointer to a concrete <see cref="Color"/> using the syntax property pipeline.
    /// The context-free path lives in
    /// <c>ColorPointerResolver.Resolve(pointer, ambientContext)</c>.
    /// </summary>
    internal static Color ResolveColor(
        IColorPointer pointer,
        ISyntaxAmbientContext ambientContext,
        ISyntaxChainedValueResolver<Color> chainedProperty,
        ISyntaxPropertyCollection properties,
        ISyntaxCalculationResultCollection calculations
    ) =>
        ColorPointerResolver.Resolve(pointer, ambientContext, chainedProperty, properties, calculations);

    /// <summary>
    /// Validates whether a color pointer can be resolved in the given ambient context.
    /// </summary>
    internal static bool ValidatePointer(
        IColorPointer pointer,
        ISyntaxAmbientContext ambientContext
    ) => ColorPointerResolver.Validate(pointer, ambientContext);

    /// <summary>
    /// The pointer is stored as given; it is resolved or checked only when ResolveValue or Validate
    /// is called.
    /// </summary>
    public ColorPropertyValue(
        IColorPointer pointer,
        PropertyOrigin origin
    )
    {
        Pointer = pointer;
        Origin = origin;
    }

    public PropertyOrigin Origin { get; }
    public IColorPointer Pointer { get; }

    /// <summary>
    /// The pointer is resolved again on every call, so theme and context changes show up in the
    /// result.
    /// </summary>
    public ITraceableValue<Color> ResolveValue(
        ISyntaxAmbientContext ambientContext,
        ISyntaxChainedValueResolver<Color> chainedProperty,
        ISyntaxPropertyCollection properties,
        ISyntaxCalculationResultCollection calculations
    ) =>
        new TraceableValue<Color>(
            ResolveColor(Pointer, ambientContext, chainedProperty, properties, calculations),
            Origin
        );

    /// <summary>
    /// Validation uses only the ambient context, so pipeline-dependent pointers always pass here.
    /// </summary>
    public bool Validate(
        ISyntaxAmbientContext ambientContext
    ) => ValidatePointer(Pointer, ambientContext);
}
