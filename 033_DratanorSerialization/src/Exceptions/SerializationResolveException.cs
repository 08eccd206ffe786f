using System;

namespace Dratanor.Serialization.Exceptions;

/// <summary>
/// An exception occurred when resolving serializers. This is thrown when there is some issue that prevents serialization, like not being able to find an appropriate serializer to use for the type.
/// </summary>
public class SerializationResolveException : Exception
{
    public SerializationResolveException(Type type, Type resolver)
        : base($"The resolver '{resolver}' could not resolve a serializer for the type '{type}'.")
    {
        Type = type;
        Resolver = resolver;
    }

    /// <summary>
    /// The resolver that was asked to resolve the appropriate <see cref="ISerializer"/>. This might be null if the exception is not thrown from known code.
    /// </summary>
    public Type Resolver { get; }

    /// <summary>
    /// The requested type, which does not exist in the serializer collection. This might be null if the exception is not thrown from known code.
    /// </summary>
    public Type Type { get; }
}
