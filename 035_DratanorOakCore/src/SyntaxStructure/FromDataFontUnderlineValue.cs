using Dratanor.Data.Infrastructure;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.SyntaxStructure;

/// <summary>
/// A font underline control value that is rendered from data if present, or by proxy.
/// </summary>
public sealed class FromDataFontUnderlineValue : IFontUnderlineValue
{
    /// <summary>
    /// Resolve the value.
    /// </summary>
    /// <param name="path">The path from the current structure tree element to this property.</param>
    /// <param name="chainedProperty">The property.</param>
    /// <param name="ambientContext">Ambient context.</param>
    /// <param name="calculations">Dictionary of calculated values.</param>
    /// <returns>The value.</returns>
    private bool ResolveCore(
        ISyntaxNodePath path,
        ISyntaxChainedValueResolver<bool> chainedProperty,
        ISyntaxAmbientContext ambientContext,
        ISyntaxCalculationResultCollection calculations)
    {
        // Either the data or its text style may be absent, so every step is null-conditional and a
        // miss falls through to the chained value.
        var textStyle = DataPointer.GetData(path, ambientContext)?.TextStyleForContent();

        // Data wins only when it states underline explicitly. A null IsUnderline means
        // unspecified, not false.
        if (textStyle?.IsUnderline != null)
        {
            return textStyle.IsUnderline.Value;
        }

        // If the data does not say, the value comes from the chained property, so inherited
        // styling still applies.
        return chainedProperty.ResolveValue(ambientContext, calculations);
    }

    /// <summary>
    /// Hash code.
    /// </summary>
    /// <returns>Hash code.</returns>
    public override int GetHashCode() => 1;

    /// <summary>
    /// Equality comparison.
    /// </summary>
    /// <param name="obj">The instance to compare to.</param>
    /// <returns>True if <paramref name="obj"/> is a <see cref="FromDataFontUnderlineValue"/>.</returns>
    public override bool Equals(object? obj) => obj is FromDataFontUnderlineValue;

    /// <inheritdoc/>
    public TraceableValue<bool> Resolve(
        ISyntaxNodePath path,
        ISyntaxChainedValueResolver<bool> chainedProperty,
        ISyntaxAmbientContext ambientContext,
        ISyntaxCalculationResultCollection calculations)
    {
        // Both the data value and the chained value are wrapped as a default traceable value. No
        // separate origin is recorded here.
        return TraceableValue.Default(ResolveCore(path, chainedProperty, ambientContext, calculations));
    }

    /// <summary>
    /// Constructs an immutable <see cref="FromDataFontUnderlineValue"/> primitive serializer instance.
    /// </summary>
    public class Serializer : CompositeSerializer<FromDataFontUnderlineValue>
    {
        /// <inheritdoc cref="CompositeSerializer{TBinding}.Configure"/>
        protected override void Configure()
        {
            // Nothing is registered because the class holds no state. Every instance equals every
            // other, which is why Equals checks only the type and the hash code is constant.
            SkipConstructor = true;
        }
    }
}
