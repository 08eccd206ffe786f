/*
 * Exception type that carries only a message, with no inner exception.
 */
namespace Dratanor.Library.Helpers.Exceptions;

public sealed class ParseRefersToException : Exception
{
    public ParseRefersToException(string message) : base(message)
    {
    }
}
