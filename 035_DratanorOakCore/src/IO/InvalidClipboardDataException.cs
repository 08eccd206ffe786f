/*
 * An exception type that carries only an optional message.
 */
namespace Dratanor.Oak.Core.IO;

public sealed class InvalidClipboardDataException : Exception
{
    public InvalidClipboardDataException(string? message) : base(message)
    {
    }
}
