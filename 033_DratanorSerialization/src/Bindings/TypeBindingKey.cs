namespace Dratanor.Serialization.Bindings;

/// <summary>
/// The key of the one binding by type: all such keys are equal.
/// </summary>
internal sealed class TypeBindingKey : IBindingKey
{
    public override bool Equals(object? obj) => obj is TypeBindingKey;

    public override int GetHashCode() => typeof(TypeBindingKey).GetHashCode();
}
