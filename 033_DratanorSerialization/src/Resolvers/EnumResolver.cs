/*
 * Supplies serializers for enum types: EnumSerializer for int-backed enums and EnumByteSerializer
 * for byte-backed ones.
 */
using System.Diagnostics.CodeAnalysis;
using Dratanor.Serialization.Serializers;

namespace Dratanor.Serialization.Resolvers;

internal sealed class EnumResolver : IConventionResolver
{
    public bool TryResolve([DynamicallyAccessedMembers(DynamicallyAccessedMemberTypes.PublicConstructors | DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties)] Type concreteType, [NotNullWhen(true)] out ISerializer? serializer)
    {
        ArgumentNullException.ThrowIfNull(concreteType);

        if (concreteType.IsEnum)
        {
            Type underlyingType = Enum.GetUnderlyingType(concreteType);
            // Only these two underlying types are handled. An enum over long, short, sbyte or
            // another integer type falls through and gets false with a null serializer, as does
            // any non-enum type.
            if (underlyingType == typeof(int))
            {
                serializer = new EnumSerializer(concreteType);
                return true;
            }
            else if (underlyingType == typeof(byte))
            {
                serializer = new EnumByteSerializer(concreteType);
                return true;
            }
        }

        serializer = null;
        return false;
    }
}
