/*
 * Reserves a field number for a TMember value with no backing member, resolving its serializer on
 * first access and caching it in the Lazy. It is never required, so messages lacking it pass.
 */
using System;
using Dratanor.Serialization.Resolvers;

namespace Dratanor.Serialization.Composites;

internal sealed class MigrationRegistration<TMember> : IRegistration, IResolvable, IReservation
{
    public uint FieldNumber { get; }
    public bool IsRequired => false;
    public Type MemberType { get; }
    private readonly Lazy<ISerializer> _serializer;
    public ISerializer Serializer => _serializer.Value;

    public MigrationRegistration(uint fieldNumber, IResolver resolver)
    {
        ArgumentNullException.ThrowIfNull(resolver, nameof(resolver));

        FieldNumber = fieldNumber;
        MemberType = typeof(TMember);
        _serializer = new Lazy<ISerializer>(() => resolver.Resolve(MemberType, true));
    }
}
