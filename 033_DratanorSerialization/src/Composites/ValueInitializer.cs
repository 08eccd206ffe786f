/*
 * Registration that fills one member from a generator evaluated against the instance being
 * initialized, always in automatic mode. It reserves no field number, so it never appears in
 * field-number lookups, and it is never required.
 */
using System;

namespace Dratanor.Serialization.Composites;

internal sealed class ValueInitializer<TDeclarer, TMember> : IRegistration, IInitializable<TDeclarer>
{
    public InitMode InitMode => InitMode.Automatic;
    public bool IsRequired => false;

    public TDeclarer InitializeMember(TDeclarer instance, MetaMessage message)
    {
        TMember value = _valueGenerator(instance);
        return _member.SetValue(instance, value);
    }

    public ValueInitializer(Member<TDeclarer, TMember> member, Func<TDeclarer, TMember> valueGenerator)
    {
        _member = member ?? throw new ArgumentNullException(nameof(member));
        _valueGenerator = valueGenerator ?? throw new ArgumentNullException(nameof(valueGenerator));
    }

    private readonly Member<TDeclarer, TMember> _member;
    private readonly Func<TDeclarer, TMember> _valueGenerator;
}
