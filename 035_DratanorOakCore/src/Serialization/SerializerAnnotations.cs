/*
 * Puts into one constant the member kinds that trimming must keep on serialized types.
 */
using System.Diagnostics.CodeAnalysis;

namespace Dratanor.Oak.Core.Serialization;

internal static class SerializerAnnotations
{
    /// <summary>
    /// Covers public constructors and all fields and properties, public or not; methods and
    /// non-public constructors are not included.
    /// </summary>
    internal const DynamicallyAccessedMemberTypes SerializedMemberTypes =
        DynamicallyAccessedMemberTypes.PublicConstructors
        | DynamicallyAccessedMemberTypes.PublicFields
        | DynamicallyAccessedMemberTypes.NonPublicFields
        | DynamicallyAccessedMemberTypes.PublicProperties
        | DynamicallyAccessedMemberTypes.NonPublicProperties;
}
