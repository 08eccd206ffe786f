namespace Dratanor.Serialization.Composites;

/// <summary>
/// A representation of a field or a property in a class.
/// </summary>
/// <typeparam name="TDeclarer">The declarer type.</typeparam>
/// <typeparam name="TMember">The type of the member.</typeparam>
internal abstract class Member<TDeclarer, TMember>
{
    protected abstract Func<TDeclarer, TMember> TryGetGetter();

    protected abstract Action<object, TMember> TryGetSetter();

    /// <summary>
    /// Initializes a new <see cref="Member{TDeclarer, TMember}" />.
    /// </summary>
    protected Member()
    {
        IsDeclarerValueType = typeof(TDeclarer).IsValueType;
        IsMemberValueType = typeof(TMember).IsValueType;
    }

    /// <summary>
    /// Gets a flag indicating whether the declarer type is a value type.
    /// </summary>
    internal bool IsDeclarerValueType { get; }

    /// <summary>
    /// Gets a flag indicating whether the member is a value type.
    /// </summary>
    internal bool IsMemberValueType { get; }

    /// <summary>
    /// Gets the .NET type of this member.
    /// </summary>
    public Type Type => typeof(TMember);

    /// <summary>
    /// Gets the value of this member in a supplied <paramref name="instance" />.
    /// </summary>
    /// <param name="instance">The instance from which the member is to be retrieved.</param>
    public object GetValue(TDeclarer instance)
    {
        // A null instance is refused for any declarer; for value types the check never fires.
        if (instance is null)
            throw new ArgumentNullException(nameof(instance));

        var getter = TryGetGetter();

        if (getter is null)
            throw new InvalidOperationException("Could not retrieve a valid getter to access the value");

        return getter.Invoke(instance);
    }

    /// <summary>
    /// Attempts to set the value of this member in a supplied <paramref name="instance" />.
    /// </summary>
    /// <param name="instance">The instance to set the new value into.</param>
    /// <param name="value">The value to be set.</param>
    public TDeclarer SetValue(TDeclarer instance, TMember value)
    {
        if (instance is null)
            throw new ArgumentNullException(nameof(instance));

        var setter = TryGetSetter();

        if (setter is null)
            throw new InvalidOperationException("Could not retrieve a valid setter to set the value");

        // A struct passed by value would be copied, so it is boxed, changed in the box and unboxed
        // back; the caller must use the returned instance.
        if (IsDeclarerValueType)
        {
            // Special case for mutable structs: use boxing to interact with instance
            object boxedInstance = instance;
            setter.Invoke(boxedInstance, value);
            instance = (TDeclarer)boxedInstance;
        }
        else
        {
            setter.Invoke(instance, value);
        }

        return instance;
    }
}
