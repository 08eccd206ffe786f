using System.Diagnostics.CodeAnalysis;

namespace Dratanor.Serialization.Composites;

/// <summary>
/// Member registration.
/// </summary>
/// <typeparam name="TDeclarer">The declarer type, the type containing the member.</typeparam>
/// <typeparam name="TMember">The member type to register.</typeparam>
internal sealed class MemberRegistration<TDeclarer, [DynamicallyAccessedMembers(DynamicallyAccessedMemberTypes.PublicConstructors | DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties)] TMember> : IRegistration, IInitializable<TDeclarer>, IWritable<TDeclarer>, IResolvable, IReservation
{
    /// <summary>
    /// A reference to the member that should be used for getting and setting the corresponding value in the declaring type <typeparamref name="TDeclarer"/>.
    /// </summary>
    private readonly Member<TDeclarer, TMember> _member;

    /// <summary>
    /// A reference to the serializer to be used for this member.
    /// </summary>
    private readonly Lazy<ISerializer> _serializer;

    internal MemberRegistration(uint fieldNumber, Member<TDeclarer, TMember> member, Resolvers.IResolver resolver, InitMode initMode)
    {
        ArgumentNullException.ThrowIfNull(resolver);

        _member = member ?? throw new ArgumentNullException(nameof(member));
        MemberType = typeof(TMember);
        // The serializer is resolved on first use, so members whose types are registered later in
        // configuration can still be registered now.
        _serializer = new Lazy<ISerializer>(() => resolver.Resolve(MemberType, true));

        FieldNumber = fieldNumber;
        InitMode = initMode;
    }

    /// <summary>
    /// Gets the field number corresponding this member.
    /// </summary>
    public uint FieldNumber { get; }

    /// <summary>
    /// Gets the initialization mode of this member.
    /// </summary>
    public InitMode InitMode { get; }

    /// <summary>
    /// Gets a flag indicating whether this member is required.
    /// </summary>
    public bool IsRequired => true;

    /// <summary>
    /// Gets the .NET type of the member.
    /// </summary>
    public Type MemberType { get; }

    /// <summary>
    /// Gets the serializer used for this member.
    /// </summary>
    public ISerializer Serializer => _serializer.Value;

    /// <summary>
    /// Gets the data from a supplied <paramref name="instance"/>.
    /// </summary>
    /// <param name="instance">The instance to get the data form.</param>
    /// <returns>Data object of the member, including member value on the <paramref name="instance"/>.</returns>
    public MemberData GetData(TDeclarer instance)
    {
        if (instance is null)
            throw new ArgumentNullException(nameof(instance));

        var value = _member.GetValue(instance);
        // A null value type member can only be an empty Nullable; it is replaced by a marker so
        // the writer can tell it from a missing value.
        if (_member.IsMemberValueType && value == null) value = NullableNull.Instance;

        return new MemberData(value, FieldNumber, Serializer);
    }

    /// <summary>
    /// Initializes this member by reading its value from a supplied <paramref name="message"/> and assigning it to the member of the <paramref name="instance"/> this registration refers to.
    /// </summary>
    /// <param name="instance">The instance containing the identifiable member.</param>
    /// <param name="message">The message holding information about how to initialize the member.</param>
    /// <returns>Returns an updated version of <paramref name="instance"/> when the declarer type is a value type, Otherwise returns a reference to <paramref name="instance"/>.</returns>
    public TDeclarer InitializeMember(TDeclarer instance, MetaMessage message)
    {
        var memberValue = message.GetMemberValue<TMember>(FieldNumber);
        // The returned instance must be kept, because for struct declarers the change is only in
        // the copy returned.
        return _member.SetValue(instance, memberValue);
    }
}
