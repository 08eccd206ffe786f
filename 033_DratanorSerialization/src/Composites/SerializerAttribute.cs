namespace Dratanor.Serialization.Composites;

/// <summary>
/// Marks <typeparamref name="TSerializer"/> as the serializer of <typeparamref name="T"/>.
/// </summary>
[AttributeUsage(AttributeTargets.Class, Inherited = false)]
public sealed class SerializerAttribute<T, TSerializer> : Attribute
    where TSerializer : ISerializer<T>
{
}
