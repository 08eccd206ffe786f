using System.Reflection;
using Dratanor.Data.DataServices;
using Dratanor.Serialization;
using Dratanor.Serialization.Resolvers;

namespace Dratanor.Oak.Core.Serialization;

/// <summary>
/// Registers the add-in's serializers on the root model before exposing it: every serializer class
/// of the add-in's assembly (the first one found per serialized type), each serialized class or
/// struct as a dynamic binding named by its full type name, then the external registrations.
/// </summary>
public sealed class DratanorTypeModelRegistrator : Dratanor.Serialization.ITypeModelProvider
{
    private static readonly MethodInfo s_register = typeof(TypeModel).GetMethods()
        .Single(x => x.Name == nameof(TypeModel.Register) && x.GetGenericArguments().Length == 1 && x.GetParameters().Length == 0);

    private static readonly MethodInfo s_registerDynamicBinding = typeof(TypeModel).GetMethods()
        .Single(x => x.Name == nameof(TypeModel.RegisterDynamicBinding) && x.GetGenericArguments().Length == 1);

    public DratanorTypeModelRegistrator(RootTypeModelProvider provider, ITypeAnalyzer typeAnalyzer,
        IEnumerable<IExternalTypeModelRegistration> externalRegistrations)
    {
        var model = provider.Model;
        var typeAnalyzerSource = (ITypeAnalyzerSource)typeAnalyzer;
        var registered = new HashSet<Type>();
        var dynamicBindings = new HashSet<Type>();

        foreach (var (serializerType, serializedType) in FindSerializers(typeof(DratanorTypeModelRegistrator).Assembly))
        {
            // A type keeps the first serializer found for it; older copies of a serializer are skipped.
            if (!registered.Add(serializedType))
                continue;

            // A serializer of a generic type serves each of its bound types.
            if (serializerType.IsGenericTypeDefinition)
            {
                model.RegisterUnboundGeneric(serializerType);
                continue;
            }

            s_register.MakeGenericMethod(serializerType).Invoke(model, null);

            if (serializedType.IsAbstract || serializedType.IsInterface || serializedType.ContainsGenericParameters)
                continue;

            typeAnalyzerSource.AddNamedType(serializedType.FullName!, serializedType);

            // Members declared as one of the add-in's interfaces or abstract base classes are
            // written with the identifier of their concrete type.
            foreach (var declaredType in DeclaredTypes(serializedType).Where(x => dynamicBindings.Add(x)))
                s_registerDynamicBinding.MakeGenericMethod(declaredType).Invoke(model, null);
        }

        foreach (var registration in externalRegistrations)
        {
            registration.Register(model);
            registration.RegisterNamedTypes(typeAnalyzerSource);
        }

        Model = model;
    }

    public TypeModel Model { get; }

    private static IEnumerable<Type> DeclaredTypes(Type type)
    {
        var baseTypes = new List<Type>();
        for (var baseType = type.BaseType; baseType is not null && baseType.IsAbstract; baseType = baseType.BaseType)
            baseTypes.Add(baseType);

        return type.GetInterfaces().Concat(baseTypes)
            .Where(x => x.Namespace?.StartsWith("Dratanor.", StringComparison.Ordinal) == true && !x.ContainsGenericParameters);
    }

    private static IEnumerable<(Type Serializer, Type Serialized)> FindSerializers(Assembly assembly)
    {
        Type?[] types;
        try
        {
            types = assembly.GetTypes();
        }
        catch (ReflectionTypeLoadException ex)
        {
            // Types whose base types cannot be loaded here (user interface types) serialize nothing.
            types = ex.Types;
        }

        var serializers = new List<(string Name, Type Serializer, Type Serialized)>();
        foreach (var type in types.OfType<Type>())
        {
            try
            {
                if (!type.IsClass || type.IsAbstract
                    || type.Namespace?.StartsWith("Dratanor.Serialization", StringComparison.Ordinal) == true
                    || type.GetConstructor(Type.EmptyTypes) is null)
                    continue;

                var serialized = type.GetInterfaces()
                    .FirstOrDefault(x => x.IsGenericType && x.GetGenericTypeDefinition() == typeof(ISerializer<>))
                    ?.GetGenericArguments()[0];

                if (serialized is not null)
                    serializers.Add((type.FullName!, type, serialized));
            }
            catch (Exception ex) when (ex is TypeLoadException or System.IO.FileNotFoundException)
            {
                // A serializer of a user interface type that cannot be loaded here.
            }
        }

        return serializers.OrderBy(x => x.Name, StringComparer.Ordinal).Select(x => (x.Serializer, x.Serialized));
    }
}
