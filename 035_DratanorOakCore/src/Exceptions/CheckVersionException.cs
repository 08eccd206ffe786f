/*
 * Exception for version-check failures, optionally carrying an underlying cause as its inner
 * exception.
 */
namespace Dratanor.Oak.Core.Exceptions;

public class CheckVersionException : Exception
{
    public CheckVersionException(string message) : base(message) { }

    public CheckVersionException(string message, Exception innerException) : base(message, innerException) { }
}
