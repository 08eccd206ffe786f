namespace Dratanor.Serialization.CompositeSerializer;

/// <summary>
/// Names the generator that wrote a serializer's registrations, as in
/// <c>[Serializer(typeof(CompositeSerializerGenerator))]</c>.
/// </summary>
[AttributeUsage(AttributeTargets.Class, Inherited = false)]
public sealed class SerializerAttribute(Type generatorType) : Attribute
{
    public Type GeneratorType { get; } = generatorType;
}

/// <summary>
/// The generator of composite serializers: their members are registered by field number, one
/// <c>RegisterMember</c> for each stored member.
/// </summary>
public static class CompositeSerializerGenerator
{
}
