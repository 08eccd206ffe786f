/*
 * Lists the ways serializers get into a type model. These are ready instances, serializer types
 * the model creates, factories, bindings from a concrete type to a serializer or to a type
 * analyzer, forwardings between type identifiers, and open generic serializer types with
 * constructor arguments.
 */
using System.Diagnostics.CodeAnalysis;
using Dratanor.Serialization.Resolvers;

namespace Dratanor.Serialization;

/// <summary>
/// The registrations a type model takes: serializers, bindings, type forwardings and unbound
/// generic serializers.
/// </summary>
public interface ISerializerRegistration
{
    void Register<T>(ISerializer<T> instance);

    /// <summary>
    /// The new() constraint lets the serializer be created through its parameterless constructor
    /// instead of being handed in.
    /// </summary>
    void Register<TSerializer>()
        where TSerializer : class, ISerializer, new();

    void Register<TSerializer>(Func<TSerializer> instanceFactory)
        where TSerializer : class, ISerializer;

    void RegisterBinding<TConcrete, TSerializer>()
        where TSerializer : ISerializer<TConcrete>;

    void RegisterDynamicBinding<TConcrete, TTypeAnalyzer>()
        where TTypeAnalyzer : ITypeAnalyzer, new();

    void RegisterDynamicBinding<TConcrete>();

    void RegisterDynamicTypeForwarding(string sourceIdentifier, string targetIdentifier);

    void RegisterDynamicTypeForwarding<TTarget>(string sourceIdentifier);

    /// <summary>
    /// The annotation keeps the unbound type's constructors and interfaces for reflection; ctorArgs
    /// travel with it.
    /// </summary>
    void RegisterUnboundGeneric(
        [DynamicallyAccessedMembers(DynamicallyAccessedMemberTypes.NonPublicConstructors |
                                    DynamicallyAccessedMemberTypes.Interfaces |
                                    DynamicallyAccessedMemberTypes.PublicConstructors)]
        Type unboundSerializerType,
        params object[] ctorArgs);
}
