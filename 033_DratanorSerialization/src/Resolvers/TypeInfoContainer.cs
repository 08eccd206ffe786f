/*
 * Caches one TypeInfoFactory per analyzer type and uses it to turn a Type into a type-information
 * object. GetTypeInformation asks the analyzer for the type's identifier, takes a fresh key and
 * wraps both in an ObjectContainer written by a shared StringSerializer. DynamicTypeContainer
 * reads these blocks back as strings.
 */
using Dratanor.Serialization.References;
using Dratanor.Serialization.Serializers;

namespace Dratanor.Serialization.Resolvers;

internal sealed class TypeInfoContainer(ITypeAnalyzer typeAnalyzer) : ITypeInfoContainer
{
    private static TypeInfoFactory CreateFactory<T>() where T : ITypeAnalyzer, new()
    {
        return new TypeInfoFactory(new T());
    }

    private readonly Dictionary<Type, ITypeInfoFactory> _factories = new();
    private ITypeAnalyzer _typeAnalyzer = typeAnalyzer;

    ITypeInfoFactory ITypeInfoContainer.GetFactory<T>()
    {
        var type = typeof(T);
        if (_factories.TryGetValue(type, out var result))
        {
            return result;
        }

        result = CreateFactory<T>();
        _factories.Add(type, result);
        return result;
    }

    ITypeInfoFactory ITypeInfoContainer.GetFactory()
    {
        // Both GetFactory methods share one dictionary keyed by analyzer type, so whichever runs
        // first for a type decides which analyzer instance the cached factory wraps.
        var type = _typeAnalyzer.GetType();

        if (_factories.TryGetValue(type, out var result))
        {
            return result;
        }

        result = new TypeInfoFactory(_typeAnalyzer);
        _factories.Add(type, result);
        return result;
    }
}

internal sealed class TypeInfoFactory(ITypeAnalyzer typeAnalyzer) : ITypeInfoFactory
{
    public ITypeAnalyzer TypeAnalyzer => typeAnalyzer;

    public ObjectContainer GetTypeInformation(Type type, KeyGenerator keyGenerator)
    {
        ArgumentNullException.ThrowIfNull(type);
        ArgumentNullException.ThrowIfNull(keyGenerator);

        var typeIdentifier = typeAnalyzer.FindTypeIdentifier(type);
        // Each call consumes a key, so asking twice for the same type yields two TypeInfo objects.
        var objectKey = keyGenerator.NextKey();
        var header = new ObjectHeader(objectKey, ObjectKind.TypeInfo);
        return new ObjectContainer(header, typeIdentifier, s_serializer);
    }

    private static readonly ISerializer s_serializer = new StringSerializer();
}
