/*
 * Recognizes immutable tuple-like types and builds a TupleSerializer for them. A type qualifies
 * when every public instance property is get-only and every public instance field is readonly.
 * Exactly one public constructor must also take one parameter per such member, matched by
 * case-insensitive name and identical type. The matched members are passed to the serializer in
 * constructor-parameter order.
 */
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using Dratanor.Serialization.Serializers;

namespace Dratanor.Serialization.Resolvers;

internal sealed class TupleResolver(ResolverContainer resolverContainer) : IConventionResolver
{
    private readonly ResolverContainer _resolverContainer = resolverContainer ?? throw new ArgumentNullException(nameof(resolverContainer));

    private static MemberInfo[] GetInstanceFieldsAndProperties(
        [DynamicallyAccessedMembers(
            DynamicallyAccessedMemberTypes.PublicFields |
            DynamicallyAccessedMemberTypes.NonPublicFields |
            DynamicallyAccessedMemberTypes.PublicProperties |
            DynamicallyAccessedMemberTypes.NonPublicProperties)]
        Type type,
        bool publicOnly)
    {
        // BindingFlags.Default is zero, so publicOnly adds nothing, while false adds NonPublic.
        var bindingFlags = BindingFlags.Instance | BindingFlags.Public | (publicOnly ? BindingFlags.Default : BindingFlags.NonPublic);

        var propertyInfos = type.GetProperties(bindingFlags);
        var fieldInfos = type.GetFields(bindingFlags);
        var members = new MemberInfo[fieldInfos.Length + propertyInfos.Length];

        // Properties come first, then fields; this order is the member index used during matching.
        propertyInfos.CopyTo(members, 0);
        fieldInfos.CopyTo(members, propertyInfos.Length);

        return members;
    }

    private static Type? GetMemberType(MemberInfo member)
    {
        // Only fields and properties are produced by GetInstanceFieldsAndProperties, so the null
        // arm is not reached from this class.
        return member.MemberType switch
        {
            MemberTypes.Field => ((FieldInfo)member).FieldType,
            MemberTypes.Property => ((PropertyInfo)member).PropertyType,
            _ => null
        };
    }

    private static ConstructorInfo? ResolveTupleConstructor(
        [DynamicallyAccessedMembers(
            DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields |
            DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties |
            DynamicallyAccessedMemberTypes.PublicConstructors)]
        Type type, out MemberInfo[]? mappedMembers)
    {
        mappedMembers = null;

        if (type.IsAbstract)
        {
            return null; // Must not be abstract.
        }

        var constructors = type.GetConstructors(BindingFlags.Public | BindingFlags.Instance);
        // No public constructor, or only a parameterless one, leaves nothing to feed values into.
        if (constructors.Length == 0 || (constructors.Length == 1 && constructors[0].GetParameters().Length == 0))
        {
            return null; // Cannot find a tuple constructor.
        }

        var allMembers = GetInstanceFieldsAndProperties(type, publicOnly: true);
        var membersList = new BasicList();

        for (var i = 0; i < allMembers.Length; i++)
        {
            if (allMembers[i] is PropertyInfo prop)
            {
                // A single unreadable or settable property rejects the whole type; CanWrite is
                // true for any set accessor, whatever its access.
                if (!prop.CanRead)
                {
                    return null;
                }

                if (prop.CanWrite)
                {
                    return null;
                }

                membersList.Add(prop);
            }
            else if (allMembers[i] is FieldInfo field)
            {
                // Public fields must be readonly.
                if (!field.IsInitOnly)
                {
                    return null;
                }

                membersList.Add(field);
            }
        }

        // A type with no public instance members is not a tuple.
        if (membersList.Count == 0)
        {
            return null;
        }

        var members = new MemberInfo[membersList.Count];
        membersList.CopyTo(members, 0);

        var mappedMemberIndices = new int[members.Length];
        var mapMatchCount = 0;
        ConstructorInfo? bestConstructor = null;

        // Allocated before matching; its contents mean something only when a constructor is
        // returned.
        mappedMembers = new MemberInfo[mappedMemberIndices.Length];

        foreach (var constructor in constructors)
        {
            var parameters = constructor.GetParameters();

            // Constructors with a different arity are ignored.
            if (parameters.Length == members.Length)
            {
                var candidateMembers = new MemberInfo[members.Length];

                // Try to guess which members go to which constructor parameters
                for (var i = 0; i < mappedMemberIndices.Length; i++)
                {
                    // Reset per constructor so matches from the previous one don't carry over.
                    mappedMemberIndices[i] = -1;
                }

                for (var p = 0; p < parameters.Length; p++)
                {
                    for (var m = 0; m < members.Length; m++)
                    {
                        // There is no break, so if several members match one parameter the last
                        // one wins.
                        if (string.Compare(parameters[p].Name, members[m].Name, StringComparison.OrdinalIgnoreCase) == 0
                            && GetMemberType(members[m])! == parameters[p].ParameterType)
                        {
                            mappedMemberIndices[p] = m;
                        }
                    }
                }

                // Ensure all parameters are mapped
                var allMapped = false;

                // allMapped turns true as soon as a parameter has no member; the constructor
                // counts only while it stays false.
                for (var i = 0; i < mappedMemberIndices.Length; i++)
                {
                    if (mappedMemberIndices[i] < 0)
                    {
                        allMapped = true;
                        break;
                    }

                    candidateMembers[i] = members[mappedMemberIndices[i]];
                }

                if (!allMapped)
                {
                    mapMatchCount++;
                    bestConstructor = constructor;
                    candidateMembers.CopyTo(mappedMembers, 0);
                }
            }
        }

        // Exactly one fully mapped constructor is required. Example: get-only properties X (int)
        // and Name (string), with constructors (int x, string name) and (string name, int x), both
        // map, so mapMatchCount becomes 2 and the type is rejected. With only the first
        // constructor, mappedMembers is [X, Name].
        return mapMatchCount != 1 ? null : bestConstructor;
    }

    public bool TryResolve(
        [DynamicallyAccessedMembers(
            DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields |
            DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties |
            DynamicallyAccessedMemberTypes.PublicConstructors)]
        Type concreteType, [NotNullWhen(true)] out ISerializer? serializer)
    {
        ArgumentNullException.ThrowIfNull(concreteType);

        var constructorInfo = ResolveTupleConstructor(concreteType, out var members);
        if (constructorInfo == null)
        {
            serializer = null;
            return false;
        }

        // members is set whenever a constructor was returned.
        serializer = new TupleSerializer(constructorInfo, members!, _resolverContainer);
        return true;
    }
}
