/*
 * Exception raised for serialization failures, with an optional inner exception.
 */
namespace Dratanor.Serialization;

public sealed class SerializationException : Exception
{
    public SerializationException(string message) : base(message) { }
    public SerializationException(string message, Exception innerException) : base(message, innerException) { }
}
