/*
 * Base class for resolvers that turn a Type into an ISerializer, with a shared helper that adds
 * reference handling.
 */
using System.Diagnostics.CodeAnalysis;
using Dratanor.Serialization.References;

namespace Dratanor.Serialization.Resolvers;

internal abstract class Resolver : IResolver
{
    private static readonly Type s_stringType = typeof(string);
    /// <summary>
    /// Classes and interfaces count as reference types, except string. So strings, structs and
    /// enums are never wrapped, while arrays, which are classes, are.
    /// </summary>
    private static bool IsReferenceType(Type type) =>
        (type.IsClass || type.IsInterface) && type != s_stringType;
    protected static ISerializer WrapInReferenceSerializer(Type type, ISerializer serializer)
    {
        // A serializer whose wire type is already Reference is returned unchanged, so wrappers
        // never nest.
        if (IsReferenceType(type) && serializer.WireType != WireType.Reference)
        {
            serializer = new ReferenceSerializer(serializer);
        }
        return serializer;
    }

    public abstract ISerializer Resolve([DynamicallyAccessedMembers(DynamicallyAccessedMemberTypes.PublicConstructors | DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties)] Type type, bool wrapReferences = true);
}
