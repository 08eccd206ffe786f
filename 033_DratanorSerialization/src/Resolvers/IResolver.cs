/*
 * Maps a type to the ISerializer that handles it.
 */
using System.Diagnostics.CodeAnalysis;

namespace Dratanor.Serialization.Resolvers;

/// <summary>
/// Finds the serializer for a type.
/// </summary>
public interface IResolver
{
    /// <summary>
    /// The annotation keeps the type's public constructors and all its fields and properties for
    /// reflection; CollectionConventionSerializer resolves item types with allowLateBinding set to
    /// true.
    /// </summary>
    ISerializer Resolve([DynamicallyAccessedMembers(DynamicallyAccessedMemberTypes.PublicConstructors | DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties)] Type type, bool allowLateBinding = true);
}
