namespace Dratanor.Serialization.Composites;

/// <summary>
/// A field in a declarer type (class, struct).
/// </summary>
internal sealed class Field<TDeclarer, TMember> : Member<TDeclarer, TMember>
{
    /// <summary>
    /// Field info of this Field.
    /// </summary>
    private readonly System.Reflection.FieldInfo _fieldInfo;

    /// <summary>
    /// Getter function for the field.
    /// </summary>
    private Func<TDeclarer, TMember> _getter;

    /// <summary>
    /// Setter function for the field.
    /// </summary>
    private Action<object, TMember> _setter;

    /// <summary>
    /// Create setter Lambda.
    /// </summary>
    /// <param name="source">Field to set.</param>
    internal static Action<object, TMember> CreateReadOnlySetter(System.Reflection.FieldInfo source)
    {
        // Reflection is used so readonly fields can still be assigned after construction.
        return (instance, value) => source.SetValue(instance, value);
    }

    /// <summary>
    /// Initializes a new <see cref="Field{TDeclarer, TMember}" />. Use this constructor in case of no-generic creation.
    /// </summary>
    /// <param name="fieldInfo">The field info.</param>
    internal Field(System.Reflection.FieldInfo fieldInfo)
    {
        _fieldInfo = fieldInfo;

        // The field info is stored before the null check, but a null argument still throws before
        // any use.
        ArgumentNullException.ThrowIfNull(fieldInfo);

        // The type must match exactly; a compatible base or derived type is refused because the
        // compiled accessors are typed to TMember.
        if (fieldInfo.FieldType != typeof(TMember))
            throw new ArgumentException($"Expected type '{typeof(TMember)}', but the {nameof(fieldInfo)} refers to a member of type '{fieldInfo.FieldType}'.");
    }

    /// <summary>
    /// Create a lambda that gets the value from a specified field.
    /// </summary>
    /// <param name="source">The source field from which a value is to be retrieved.</param>
    private static Func<TDeclarer, TMember> CompileGetter(System.Reflection.FieldInfo source)
    {
        var instanceParam = System.Linq.Expressions.Expression.Parameter(typeof(TDeclarer));
        var fieldExpression = System.Linq.Expressions.Expression.Field(instanceParam, source);
        var lambda = System.Linq.Expressions.Expression.Lambda<Func<TDeclarer, TMember>>(fieldExpression, instanceParam);
        return lambda.Compile();
    }

    private Action<object, TMember> CompileSetter(System.Reflection.FieldInfo source)
    {
        var instance = System.Linq.Expressions.Expression.Parameter(typeof(object), "instance");
        var value = System.Linq.Expressions.Expression.Parameter(typeof(TMember), "value");

        // Value Type => unbox the instance and call the setter
        // Reference Type => cast the instance to a referene type and call the setter
        var instanceCast = IsDeclarerValueType
            ? (System.Linq.Expressions.Expression)System.Linq.Expressions.Expression.Unbox(instance, typeof(TDeclarer))
            : System.Linq.Expressions.Expression.Convert(instance, typeof(TDeclarer));

        var fieldExpression = System.Linq.Expressions.Expression.Field(instanceCast, source);
        var assignExpression = System.Linq.Expressions.Expression.Assign(fieldExpression, value);
        var lambda = System.Linq.Expressions.Expression.Lambda<Action<object, TMember>>(assignExpression, instance, value);

        return lambda.Compile();
    }

    private Action<object, TMember> CreateSetter(System.Reflection.FieldInfo source)
    {
        if (source.IsInitOnly)
        {
            // Read-only fields cannot be assigned through a compiled expression, so they are set through reflection.
            return CreateReadOnlySetter(source);
        }

        return CompileSetter(source);
    }

    protected override Func<TDeclarer, TMember> TryGetGetter()
    {
        // Accessors are compiled lazily on first use and cached, since compiling an expression is
        // costly.
        if (_getter != null)
            return _getter;

        _getter = CompileGetter(_fieldInfo);
        return _getter;
    }

    protected override Action<object, TMember> TryGetSetter()
    {
        if (_setter != null)
            return _setter;

        _setter = CreateSetter(_fieldInfo);
        return _setter;
    }
}
