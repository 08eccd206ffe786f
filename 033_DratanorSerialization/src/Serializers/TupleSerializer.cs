/*
 * Writes and reads a tuple-like object as a length-delimited block of numbered fields, one per
 * member, in the order given. Field types and serializers come from the constructor's parameters,
 * matched to the members by position, and are kept in a private message format that the member
 * reader and writer services consult. Reading collects field values into an array indexed by field
 * number and passes them with the constructor to a TupleMetaObject.
 */
using System.Reflection;
using Dratanor.Serialization.Composites;
using Dratanor.Serialization.MetaObjects;
using Dratanor.Serialization.Resolvers;

namespace Dratanor.Serialization.Serializers;

internal sealed class TupleSerializer : ISerializer
{
    private readonly ConstructorInfo _ctor;
    private readonly MemberInfo[] _members;
    private readonly TupleMessageFormat _messageFormat;

    public TupleSerializer(ConstructorInfo ctor, MemberInfo[] members, ResolverContainer resolverContainer)
    {
        ArgumentNullException.ThrowIfNull(resolverContainer);

        _ctor = ctor ?? throw new ArgumentNullException(nameof(ctor));
        _members = members ?? throw new ArgumentNullException(nameof(members));

		// Field i takes the type of constructor parameter i, so the constructor must have at least
		// as many parameters as there are members, in the same order. A shorter parameter list
		// throws IndexOutOfRangeException.
		int fieldCount = _members.Length;
        _messageFormat = new(fieldCount);
		ParameterInfo[] ctorArgs = ctor.GetParameters();
		for (uint i = 0; i < fieldCount; i++)
		{
			Type concreteType = ctorArgs[i].ParameterType;
			// Field serializers are resolved once, here, as root lookups, so a field type
			// registered with a dynamic binding gets that binding.
			ISerializer serializer = resolverContainer.GetResolver(concreteType).Resolve(concreteType);
			_messageFormat.SetFieldInfo(i, concreteType, serializer);
		}
	}

    public WireType WireType => WireType.LengthDelimited;

    /// <summary>
    /// For a null tuple each member yields its type's default: a zero-filled value for structs,
    /// null otherwise. Writing null therefore still emits every field.
    /// </summary>
    private object? GetMemberValue(object? obj, int index)
    {
        if (_members[index] is PropertyInfo pi)
        {
            if (obj is null)
                return pi.PropertyType.IsValueType ? Activator.CreateInstance(pi.PropertyType) : null;
            return pi.GetValue(obj);
        }
        if (_members[index] is FieldInfo fi)
        {
            if (obj is null)
                return fi.FieldType.IsValueType ? Activator.CreateInstance(fi.FieldType) : null;
            return fi.GetValue(obj);
        }
        throw new InvalidOperationException($"Unexpected type: The member info was neither a field info or a property info. Actual: {_members[index]}");
    }

    private void SerializeMember(object? value, uint index, IWriter writer, IWriterServices services)
    {
        ArgumentNullException.ThrowIfNull(writer);
        ISerializer serializer = _messageFormat.GetSerializer(index);
        MemberData member = new(value, index, serializer);
        services.MemberWriter.SerializeMember(member);
    }

    private void WriteCore(object? value, IWriter writer, IWriterServices services)
    {
        int fieldCount = _messageFormat.FieldCount;
        for (int i = 0; i < fieldCount; i++)
        {
            object? memberValue = GetMemberValue(value, i);
            SerializeMember(memberValue, (uint)i, writer, services);
        }
    }
    public IMetaObject Read(IReader reader, IReaderServices services)
    {
        ArgumentNullException.ThrowIfNull(reader);

        // A field that is missing from the block leaves null in its slot.
        IMetaObject[] values = new IMetaObject[_members.Length];
        IBlockReadToken object_ = reader.ReadBlockBegin();
        while (reader.HasMoreBlockData(object_))
        {
            IMetaObject metaObject = services.MemberReader.DeserializeMember(reader, _messageFormat, out var fieldNumber);
            // fieldNumber comes from the stream and indexes the array directly, so it must be
            // below the member count.
            values[fieldNumber] = metaObject;
        }
        reader.ReadBlockEnd(object_);

        return new TupleMetaObject(_ctor, values);
    }
    public void Write(object? value, IWriter writer, IWriterServices services)
    {
        // The token opened with the value has to be passed back to WriteBlockEnd after every field
        // is written.
        IBlockWriteToken object_ = writer.WriteBlockBegin(value);
        WriteCore(value, writer, services);
        writer.WriteBlockEnd(object_);
    }

    private sealed class TupleMessageFormat : IMessageFormat
    {
        private readonly ISerializer[] _tails;
        private readonly Type[] _types;

        public TupleMessageFormat(int fieldCount)
        {
            _tails = new ISerializer[fieldCount];
            _types = new Type[fieldCount];
        }
        internal int FieldCount => _tails.Length;
        public Type GetFieldType(uint fieldNumber) => _types[fieldNumber];
        public IEnumerable<uint> GetRequiredFieldNumbers()
        {
            // Every field number from 0 to count minus one is reported as required.
            for (uint fieldNumber = 0; fieldNumber < _tails.Length; fieldNumber++)
                yield return fieldNumber;
        }
        public ISerializer GetSerializer(uint fieldNumber) => _tails[fieldNumber];
        public bool IsFieldActive(uint fieldNumber) => fieldNumber < _tails.Length;
        internal void SetFieldInfo(uint fieldNumber, Type type, ISerializer serializer)
        {
            _types[fieldNumber] = type ?? throw new ArgumentNullException(nameof(type));
            _tails[fieldNumber] = serializer ?? throw new ArgumentNullException(nameof(serializer));
        }
    }
}
