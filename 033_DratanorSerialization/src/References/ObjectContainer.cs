/*
 * Holds a header, a non-null value and its serializer so an object can be written later as one
 * framed block; TypeInfoFactory uses it for type-identifier strings.
 */
namespace Dratanor.Serialization.References;

internal sealed class ObjectContainer
{
    private readonly ObjectHeader _header;
    private readonly ISerializer _serializer;
    private readonly object _value;

    internal ObjectContainer(ObjectHeader header, object value, ISerializer serializer)
    {
        _value = value ?? throw new ArgumentNullException(nameof(value));
        _header = header;
        _serializer = serializer ?? throw new ArgumentNullException(nameof(serializer));
    }

    public ObjectHeader Header => _header;
    public ISerializer Serializer => _serializer;
    public object Value => _value;

    public void Write(IWriter writer, IWriterServices services)
    {
        // Begin, body and end must run in this order, with the end taking the begin's token.
        var token = writer.WriteObjectBegin(_value, _header);
        _serializer.Write(_value, writer, services);
        writer.WriteObjectEnd(token);
    }
}
