using Dratanor.Serialization.References;

namespace Dratanor.Serialization.Resolvers;

/// <summary>
/// Makes the TypeInfo object that names the type of a dynamic value.
/// </summary>
internal interface ITypeInfoFactory
{
    ITypeAnalyzer TypeAnalyzer { get; }

    ObjectContainer GetTypeInformation(Type type, KeyGenerator keyGenerator);
}
