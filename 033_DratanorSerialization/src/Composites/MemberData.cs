namespace Dratanor.Serialization.Composites;

/// <summary>
/// Member data containing a reference to the data, field number and serializer.
/// </summary>
public sealed class MemberData
{
    /// <summary>
    /// Initializes a new instance of <see cref="MemberData"/>.
    /// </summary>
    /// <param name="value">The value of the member.</param>
    /// <param name="fieldNumber">The field number of the member.</param>
    /// <param name="serializer">The serializer for the member.</param>
    public MemberData(object value, uint fieldNumber, ISerializer serializer)
    {
        FieldNumber = fieldNumber;
        // Value may be null, but each member needs a serializer to be written.
        Serializer = serializer ?? throw new ArgumentNullException(nameof(serializer));
        Value = value;
    }

    /// <summary>
    /// Gets the field number of the member.
    /// </summary>
    public uint FieldNumber { get; }

    /// <summary>
    /// Gets the serializer for the member.
    /// </summary>
    public ISerializer Serializer { get; }

    /// <summary>
    /// Gets the value of the member.
    /// </summary>
    public object Value { get; }
}
