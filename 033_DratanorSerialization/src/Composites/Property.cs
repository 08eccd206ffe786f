/*
 * Adapts a property of TDeclarer to the Member base by compiling expression delegates on first use
 * and caching them. Getting reads the property directly. Setting uses the property's setter,
 * private ones included, or, for a get-only auto-property, writes the compiler-generated backing
 * field; when neither exists it throws SerializationException.
 */
using System;
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace Dratanor.Serialization.Composites;

internal sealed class Property<TDeclarer, TMember> : Member<TDeclarer, TMember>
{
    internal Property(PropertyInfo propertyInfo)
    {
        _propertyInfo = propertyInfo;
        ArgumentNullException.ThrowIfNull(propertyInfo, nameof(propertyInfo));

        // The type must match TMember exactly, so a derived or base type is rejected.
        if (propertyInfo.PropertyType != typeof(TMember))
            throw new ArgumentException(
                $"Expected type '{typeof(TMember)}', but the {nameof(propertyInfo)} refers to a member of type '{propertyInfo.PropertyType}' in '{propertyInfo.DeclaringType}'.");
    }

    private static Func<TDeclarer, TMember> CompileGetter(PropertyInfo source)
    {
        ParameterExpression parameterExpression = Expression.Parameter(typeof(TDeclarer));
        return Expression.Lambda<Func<TDeclarer, TMember>>(Expression.Property(parameterExpression, source),
            parameterExpression).Compile();
    }

    /// <summary>
    /// The instance parameter is typed object so one delegate shape serves classes and structs; a
    /// value-type declarer is unboxed, and a reference type is cast.
    /// </summary>
    private Action<object, TMember> CompileSetter(MethodInfo setMethod)
    {
        ParameterExpression instance = Expression.Parameter(typeof(object), "instance");
        ParameterExpression value = Expression.Parameter(typeof(TMember), nameof(value));
        return Expression.Lambda<Action<object, TMember>>(
            Expression.Call(
                IsDeclarerValueType
                    ? Expression.Unbox(instance, typeof(TDeclarer))
                    : Expression.Convert(instance, typeof(TDeclarer)), setMethod, value), instance, value).Compile();
    }

    private static Action<object, TMember> CreateReadOnlySetter(PropertyInfo source)
    {
        FieldInfo? backingField = GetBackingField(source);
        if (backingField is null)
            throw new SerializationException(
                $"Could not create a valid setter action for the property '{source}'");

        return Field<TDeclarer, TMember>.CreateReadOnlySetter(backingField);
    }

    private Action<object, TMember> CreateSetter(PropertyInfo source)
    {
        MethodInfo? setMethod = source.GetSetMethod(true);

        // The one-parameter check excludes indexer setters, which also take the index arguments.
        if (setMethod is not null && setMethod.GetParameters().Length == 1)
            return CompileSetter(setMethod);

        return CreateReadOnlySetter(source);
    }

    /// <summary>
    /// Accepts only auto-properties: the getter must carry CompilerGeneratedAttribute, and a field
    /// named as the compiler names backing fields must exist and carry it too. For public int X {
    /// get; } that field is &lt;X&gt;k__BackingField. A property without a getter returns null
    /// first, which keeps the null-forgiving getter lookup from failing.
    /// </summary>
    private static FieldInfo? GetBackingField(PropertyInfo source)
    {
        if (!source.CanRead ||
            !source.GetGetMethod(true)!.IsDefined(typeof(CompilerGeneratedAttribute), true))
            return null;

        FieldInfo? backingInfo =
            typeof(TDeclarer).GetField($"<{source.Name}>k__BackingField",
                BindingFlags.Instance | BindingFlags.NonPublic);

        if (backingInfo is null) return null;
        if (!backingInfo.IsDefined(typeof(CompilerGeneratedAttribute), true))
            return null;

        return backingInfo;
    }

    protected override Func<TDeclarer, TMember> TryGetGetter()
    {
        if (_getter is not null)
            return _getter;

        _getter = CompileGetter(_propertyInfo);
        return _getter;
    }

    /// <summary>
    /// Built once; later calls reuse the cached delegate.
    /// </summary>
    protected override Action<object, TMember> TryGetSetter()
    {
        if (_setter is not null)
            return _setter;

        _setter = CreateSetter(_propertyInfo);
        return _setter;
    }

    private Func<TDeclarer, TMember>? _getter;
    private readonly PropertyInfo _propertyInfo;
    private Action<object, TMember>? _setter;
}
