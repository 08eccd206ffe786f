using Dratanor.Oak.Core.Theming;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.SyntaxStructure;

/// <summary>
/// A colour worked out where it is used, by its binding strategy (the plot series colour, the
/// outline, the text colour...).
/// </summary>
public sealed class BindingColorPointer(IColorBindingStrategy strategy) : IColorPointer
{
    public IColorBindingStrategy Strategy { get; } = strategy;

    public bool Equals(IColorPointer? other) => other is BindingColorPointer pointer && Strategy.Equals(pointer.Strategy);

    public override bool Equals(object? obj) => obj is IColorPointer other && Equals(other);

    public override int GetHashCode() => Strategy.GetHashCode();

    public sealed class Serializer : CompositeSerializer<BindingColorPointer>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
            RegisterMember<IColorBindingStrategy>(0, nameof(Strategy));
        }
    }
}
