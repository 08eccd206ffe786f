using System.Diagnostics.CodeAnalysis;

namespace Dratanor.Serialization.Resolvers;

/// <summary>
/// Makes a serializer for every type that follows a convention (enums, arrays, tuples ...).
/// </summary>
public interface IConventionResolver
{
    bool TryResolve([DynamicallyAccessedMembers(DynamicallyAccessedMemberTypes.PublicConstructors | DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties)] Type concreteType, [NotNullWhen(true)] out ISerializer? serializer);
}
