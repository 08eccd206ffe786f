namespace Dratanor.Serialization.Composites;

/// <summary>
/// One registration of a composite serializer's message format.
/// </summary>
internal interface IRegistration
{
    bool IsRequired { get; }
}

/// <summary>
/// A registration that holds a field number.
/// </summary>
internal interface IReservation
{
    uint FieldNumber { get; }
}

/// <summary>
/// A registration whose field is read with a serializer of its member type.
/// </summary>
internal interface IResolvable
{
    Type MemberType { get; }

    ISerializer Serializer { get; }
}

/// <summary>
/// A registration that sets a member of the instance being built.
/// </summary>
internal interface IInitializable<TDeclarer>
{
    InitMode InitMode { get; }

    TDeclarer InitializeMember(TDeclarer instance, MetaMessage message);
}

/// <summary>
/// A registration whose member is written.
/// </summary>
internal interface IWritable<TDeclarer>
{
    MemberData GetData(TDeclarer instance);
}
