/*
 * Resolves a color by handing the request straight to the chained property, so the underlying
 * property's own value is used unchanged. The property collection is not consulted. All instances
 * compare equal and share one constant hash code, so the strategy carries no state. The nested
 * serializer registers no members.
 */
using Dratanor.Serialization.Composites;
using Grunt.Chromatics;

namespace Dratanor.Oak.Core.SyntaxStructure;

/// <summary>
/// Determines the match color of the underlying property on an <see cref="ISyntaxElement"/>.
/// </summary>
public sealed class UnderlyingColorBindingStrategy : IColorBindingStrategy, IEquatable<IColorBindingStrategy>
{
    /// <inheritdoc />
    public bool Equals(IColorBindingStrategy? other) => other is UnderlyingColorBindingStrategy;

    /// <inheritdoc />
    public override bool Equals(object? obj) => obj is UnderlyingColorBindingStrategy;

    /// <inheritdoc />
    public override int GetHashCode() => 20260924;

    /// <inheritdoc />
    public Color ResolveValue(
        ISyntaxAmbientContext ambientContext,
        ISyntaxChainedValueResolver<Color> chainedProperty,
        ISyntaxPropertyCollection properties,
        ISyntaxCalculationResultCollection calculations) =>
        chainedProperty.ResolveValue(ambientContext, calculations);

    public sealed class Serializer : CompositeSerializer<UnderlyingColorBindingStrategy>
    {
        protected override void Configure() => SkipConstructor = true;
    }
}
