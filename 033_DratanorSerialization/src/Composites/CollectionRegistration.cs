namespace Dratanor.Serialization.Composites;

/// <summary>
/// The field under which a collection's items are written; on reading they are added to the
/// instance that the serializer built.
/// </summary>
internal sealed class CollectionRegistration<TDeclarer> : IRegistration, IInitializable<TDeclarer>, IWritable<TDeclarer>, IResolvable, IReservation
{
    public CollectionRegistration(uint fieldNumber, ISerializer serializer)
    {
        FieldNumber = fieldNumber;
        Serializer = serializer ?? throw new ArgumentNullException(nameof(serializer));
    }

    public uint FieldNumber { get; }
    public InitMode InitMode => InitMode.Automatic;
    public bool IsRequired => false;
    public Type MemberType => typeof(TDeclarer);
    public ISerializer Serializer { get; }

    public MemberData GetData(TDeclarer instance) => new(instance, FieldNumber, Serializer);

    public TDeclarer InitializeMember(TDeclarer instance, MetaMessage message)
    {
        if (!message.IsExplicitlySet(FieldNumber))
        {
            return instance;
        }

        return message.GetMemberValue<TDeclarer>(FieldNumber, instance)!;
    }
}
