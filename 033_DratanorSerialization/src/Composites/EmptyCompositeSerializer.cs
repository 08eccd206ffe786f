using System.Diagnostics.CodeAnalysis;

namespace Dratanor.Serialization.Composites;

/// <summary>
/// Composite serializer that has no members.
/// This serializer is useful when using it as a base class serializer to denote the end of the chain.
/// </summary>
/// <typeparam name="T">The type that must be serialized.</typeparam>
public sealed class EmptyCompositeSerializer<[DynamicallyAccessedMembers(DynamicallyAccessedMemberTypes.All)] T> : CompositeSerializer<T>
{
    /// <summary>
    /// Configures this empty serializer. In other words, this serializer does not do anything.
    /// </summary>
    protected override void Configure()
    {
    }
}
