/*
 * Holds the registration table for one declaring type: members, migrations, obsolete numbers, a
 * collection entry and value initializers are appended to one list, and entries that reserve a
 * field number are also indexed by that number in a dictionary. Lookups by field number go through
 * the dictionary to reach the serializer, member type or active flag. Serialization and automatic
 * initialization walk the list in registration order. SetResolverContainer must run before
 * RegisterAsCollection, each field number may be registered once, and 1024 to 2047 are refused
 * except for the collection entry.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Dratanor.Serialization.Resolvers;

namespace Dratanor.Serialization.Composites;

internal sealed class MessageFormat<[DynamicallyAccessedMembers(DynamicallyAccessedMemberTypes.All)] TDeclarer> :
    IMessageFormat
{
    /// <summary>
    /// Resolves the name to a field first and then to a property, and wraps the result in the
    /// matching Member adapter; a name that matches neither throws ArgumentException.
    /// </summary>
    private static Member<TDeclarer, TMember> CreateMember<TMember>(string memberName)
    {
        MemberInfo memberType = GetMemberType(memberName);
        if (memberType is FieldInfo fieldInfo)
            return new Field<TDeclarer, TMember>(fieldInfo);
        if (memberType is PropertyInfo propertyInfo)
            return new Property<TDeclarer, TMember>(propertyInfo);
        throw new ArgumentException(
            $"No member with name '{memberName}' could be found. Did you misspell the member?",
            nameof(memberName));
    }

    /// <summary>
    /// Scans only non-public instance fields and properties and yields an adapter for each whose
    /// type is assignable to TMember; the sequence is lazy, so adapters are built as the caller
    /// enumerates.
    /// </summary>
    private static IEnumerable<Member<TDeclarer, TMember>> CreateMembers<TMember>()
    {
        foreach (MemberInfo memberInfo in typeof(TDeclarer).GetMembers(BindingFlags.Instance | BindingFlags.NonPublic)
        )
        {
            if (memberInfo is FieldInfo fieldInfo && typeof(TMember).IsAssignableFrom(fieldInfo.FieldType))
                yield return new Field<TDeclarer, TMember>(fieldInfo);
            if (memberInfo is PropertyInfo propertyInfo && typeof(TMember).IsAssignableFrom(propertyInfo.PropertyType))
                yield return new Property<TDeclarer, TMember>(propertyInfo);
        }
    }

    private static SerializationException FieldNumberNotRegistered(uint fieldNumber)
    {
        return new SerializationException(
            $"The field number '{fieldNumber}' is not valid for {typeof(TDeclarer)}. Did you forget to register it?");
    }

    private static FieldInfo? GetFieldInfo(string fieldName)
    {
        return typeof(TDeclarer).GetField(fieldName,
            BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
    }

    Type IMessageFormat.GetFieldType(uint fieldNumber)
    {
        return GetResolvableRegistration(fieldNumber).MemberType;
    }

    private static MemberInfo GetMemberType(string memberName)
    {
        MemberInfo? fieldInfo = GetFieldInfo(memberName);
        return fieldInfo ?? GetPropertyInfo(memberName);
    }

    private static PropertyInfo? GetPropertyInfo(string propertyName)
    {
        return typeof(TDeclarer).GetProperty(propertyName,
            BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
    }

    /// <summary>
    /// The dictionary stores list positions, which stay valid because registrations are only ever
    /// appended.
    /// </summary>
    private IRegistration GetRegistration(uint fieldNumber)
    {
        if (!_fieldNumberToIndex.TryGetValue(fieldNumber, out var index)) throw FieldNumberNotRegistered(fieldNumber);

        return _registrations[index];
    }

    /// <summary>
    /// Obsolete entries get their own message before the generic failure, so a caller asking about
    /// a retired field learns why it is unavailable.
    /// </summary>
    private IResolvable GetResolvableRegistration(uint fieldNumber)
    {
        IRegistration registration = GetRegistration(fieldNumber);

        if (registration is not IResolvable resolvable)
        {
            ThrowOnObsoleteRegistration(registration);
            throw new SerializationException(
                $"Cannot get the resolution strategy for the registration {registration} because it is not an {typeof(IResolvable)}.");
        }

        return resolvable;
    }

    ISerializer IMessageFormat.GetSerializer(uint fieldNumber)
    {
        return GetResolvableRegistration(fieldNumber).Serializer;
    }

    /// <summary>
    /// An unregistered number throws rather than returning false; a registered number is inactive
    /// only when marked obsolete. After RegisterObsolete(7), IsFieldActive(7) is false, and
    /// IsFieldActive(8) throws if 8 was never registered.
    /// </summary>
    bool IMessageFormat.IsFieldActive(uint fieldNumber)
    {
        if (!_fieldNumberToIndex.TryGetValue(fieldNumber, out var index)) throw FieldNumberNotRegistered(fieldNumber);

        return _registrations[index] is not ObsoleteRegistration;
    }

    private static void ThrowOnObsoleteRegistration(IRegistration registration)
    {
        if (registration is ObsoleteRegistration obsoleteRegistration)
            throw new SerializationException(
                $"The registration with field number '{obsoleteRegistration.FieldNumber}' is registered as obsolete and cannot be used.");
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private void VerifyConfiguration()
    {
        if (_resolverContainer is null)
            throw new SerializationException(
                $"The class 'MessageFormat' has not been properly configured. Did you forget to call the '{nameof(SetResolverContainer)}' method?");
    }

    /// <summary>
    /// Duplicates are rejected first, then the reserved block unless allowed: 1500 throws, while
    /// 1023 and 2048 pass. Checking before AddRegistration keeps the list and dictionary in step,
    /// since Dictionary.Add would otherwise throw after the list had already grown.
    /// </summary>
    private void VerifyFieldNumber(uint fieldNumber, bool allowReservedFieldNumbers = false)
    {
        if (_fieldNumberToIndex.ContainsKey(fieldNumber))
            throw new ArgumentException(
                $"The field number {fieldNumber} has already been registered. Specify another field number.",
                nameof(fieldNumber));

        if (!allowReservedFieldNumbers &&
            fieldNumber is >= 1024u and <= 2047u)
            throw new ArgumentException(
                $"The field number {fieldNumber} is within the range of reserved field numbers [{1024u}, {2047u}] (inclusive). Specify another field number.",
                nameof(fieldNumber));
    }

    /// <summary>
    /// Yields data for every writable registration in registration order, evaluated lazily against
    /// the given instance.
    /// </summary>
    public IEnumerable<MemberData> GetMembersToSerialize(TDeclarer instance)
    {
        foreach (IWritable<TDeclarer> writable in _registrations.OfType<IWritable<TDeclarer>>())
            yield return writable.GetData(instance);
    }

    /// <summary>
    /// Only entries that reserve a field number are in the dictionary, so value initializers are
    /// never reported as required.
    /// </summary>
    public IEnumerable<uint> GetRequiredFieldNumbers()
    {
        foreach (KeyValuePair<uint, int> pair in _fieldNumberToIndex)
            if (_registrations[pair.Value].IsRequired)
                yield return pair.Key;
    }

    /// <summary>
    /// Skips the list scan when no automatic initializer was registered. Each initializer's
    /// returned instance is fed into the next, so later initializers see earlier results.
    /// </summary>
    internal TDeclarer InitializeAutomaticMembers(TDeclarer instance, MetaMessage message)
    {
        if (!_containsAutomaticMember) return instance;

        IEnumerable<IInitializable<TDeclarer>> automaticInitializers = _registrations
            .OfType<IInitializable<TDeclarer>>()
            .Where(r => r.InitMode == InitMode.Automatic);

        foreach (IInitializable<TDeclarer> initializer in automaticInitializers)
            instance = initializer.InitializeMember(instance, message);

        return instance;
    }

    private readonly Dictionary<uint, int> _fieldNumberToIndex = new();

    /// <summary>
    /// Number 2000 lies inside the reserved block, hence reserved numbers are allowed here; a
    /// second call still fails as a duplicate.
    /// </summary>
    public void RegisterAsCollection()
    {
        const uint fieldNumber = 2000u;
        VerifyConfiguration();
        VerifyFieldNumber(fieldNumber, true);

        ISerializer serializer = new CollectionConventionSerializer<TDeclarer>(_resolverContainer!);
        IRegistration registration = new CollectionRegistration<TDeclarer>(fieldNumber, serializer);
        AddRegistration(registration);
    }

    /// <summary>
    /// Adds one initializer per matching non-public instance member; when none match, nothing is
    /// registered and no error is raised.
    /// </summary>
    public void RegisterInitializationForType<TMember>(Func<TDeclarer, TMember> valueGenerator)
    {
        ArgumentNullException.ThrowIfNull(valueGenerator, nameof(valueGenerator));

        foreach (Member<TDeclarer, TMember> member in CreateMembers<TMember>())
        {
            IRegistration registration = new ValueInitializer<TDeclarer, TMember>(member, valueGenerator);
            AddRegistration(registration);
        }
    }

    public void RegisterInitialization<TMember>(string memberName, Func<TDeclarer, TMember> valueGenerator)
    {
        ArgumentNullException.ThrowIfNull(memberName, nameof(memberName));
        ArgumentNullException.ThrowIfNull(valueGenerator, nameof(valueGenerator));

        IRegistration registration =
            new ValueInitializer<TDeclarer, TMember>(CreateMember<TMember>(memberName), valueGenerator);
        AddRegistration(registration);
    }

    public void RegisterMember<
        [DynamicallyAccessedMembers(DynamicallyAccessedMemberTypes.PublicConstructors | DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties)]
        TMember
    >(
        uint fieldNumber, string memberName, IResolver resolver, InitMode initMode)
    {
        // The field number is checked before the member lookup, so a failing lookup leaves the
        // table unchanged.
        ArgumentNullException.ThrowIfNull(memberName, nameof(memberName));
        ArgumentNullException.ThrowIfNull(resolver, nameof(resolver));
        VerifyFieldNumber(fieldNumber);

        Member<TDeclarer, TMember> member = CreateMember<TMember>(memberName);
        var registration = new MemberRegistration<TDeclarer, TMember>(fieldNumber, member, resolver, initMode);
        AddRegistration(registration);
    }

    public void RegisterMigration<TMember>(uint fieldNumber, IResolver resolver)
    {
        ArgumentNullException.ThrowIfNull(resolver, nameof(resolver));
        VerifyFieldNumber(fieldNumber);

        var registration = new MigrationRegistration<TMember>(fieldNumber, resolver);
        AddRegistration(registration);
    }

    public void RegisterObsolete(uint fieldNumber)
    {
        VerifyFieldNumber(fieldNumber);
        IRegistration registration = new ObsoleteRegistration(fieldNumber);
        AddRegistration(registration);
    }

    internal void SetResolverContainer(ResolverContainer resolverContainer)
    {
        ArgumentNullException.ThrowIfNull(resolverContainer, nameof(resolverContainer));

        _resolverContainer = resolverContainer;
    }

    /// <summary>
    /// The entry is appended first so that Count - 1 is its position. The automatic flag is or-ed,
    /// so it stays set once any automatic initializer is added. Registrations that reserve no
    /// number stay only in the list.
    /// </summary>
    private void AddRegistration(IRegistration registration)
    {
        _registrations.Add(registration);

        if (registration is IInitializable<TDeclarer> initializable)
            _containsAutomaticMember |= initializable.InitMode == InitMode.Automatic;

        if (registration is not IReservation reservation)
            return;

        int index = _registrations.Count - 1;
        uint fieldNumber = reservation.FieldNumber;
        _fieldNumberToIndex.Add(fieldNumber, index);
    }

    private bool _containsAutomaticMember;
    private ResolverContainer? _resolverContainer;
    private readonly List<IRegistration> _registrations = new();
}
