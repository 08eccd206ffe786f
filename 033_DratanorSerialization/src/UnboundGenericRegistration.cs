/*
 * Pairs an open generic type with an open generic serializer type and builds a serializer for any
 * closed form of that type. The closed type's arguments close the serializer type, and the stored
 * factory creates the instance. In TypeModel that factory calls Activator.CreateInstance with the
 * saved constructor arguments and configures serializers that are configurable.
 */
using System.Diagnostics.CodeAnalysis;

namespace Dratanor.Serialization;

internal sealed class UnboundGenericRegistration
{
    private readonly Func<Type, ISerializer> _serializerFactory;
    private readonly Type _unboundConcreteType;
    private readonly Type _unboundSerializerType;

    public UnboundGenericRegistration(Type unboundConcreteType, Type unboundSerializerType,
        Func<Type, ISerializer> serializerFactory)
    {
        ArgumentNullException.ThrowIfNull(unboundConcreteType);
        ArgumentNullException.ThrowIfNull(unboundSerializerType);
        ArgumentNullException.ThrowIfNull(serializerFactory);
        
        _unboundConcreteType = unboundConcreteType;
        _unboundSerializerType = unboundSerializerType;
        _serializerFactory = serializerFactory;
    }

    internal Type SerializerType => _unboundSerializerType;

    [RequiresUnreferencedCode("MakeGenericType on Generic Argument Type")]
    internal ISerializer GetSerializer(Type concreteType)
    {
        // Both non-generic types and open definitions such as List<> are rejected.
        if (!concreteType.IsGenericType || concreteType.IsGenericTypeDefinition)
        {
            throw new ArgumentException("The argument must be a bound generic type.", "concreteType");
        }

        // Comparing definitions lets List<int> match a List<> registration, but a subclass of
        // List<int> fails.
        Type genericTypeDefinition = concreteType.GetGenericTypeDefinition();
        if (genericTypeDefinition != _unboundConcreteType)
        {
            throw new ArgumentException(
                $"Invalid type. Expected the type to derive from unbound generic type '{_unboundConcreteType}', but actual was '{genericTypeDefinition}'.",
                "concreteType");
        }

        Type[] typeArgs = concreteType.GetGenericArguments();
        // Arguments pass through in order, so Dictionary<string, int> with DictionarySerializer<,>
        // gives DictionarySerializer<string, int>. If the counts differ, MakeGenericType throws.
        Type boundSerializerType = _unboundSerializerType.MakeGenericType(typeArgs);

        return _serializerFactory.Invoke(boundSerializerType);
    }
}
