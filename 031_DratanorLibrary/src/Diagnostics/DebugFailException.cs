/*
 * Exception type thrown by Debug.Fail under unit tests; all three constructors only forward to
 * Exception.
 */
namespace Dratanor.Library.Diagnostics;

public class DebugFailException : Exception
{
    public DebugFailException() {}

    public DebugFailException(string message) : base(message) {}

    public DebugFailException(string message, Exception innerException) : base(message, innerException) {}
}
