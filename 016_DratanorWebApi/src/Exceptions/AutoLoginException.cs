using System;

namespace Dratanor.WebApi.Exceptions;

/// <summary>
/// The server refused to start an e-mail login; the message is the server's own.
/// </summary>
public sealed class AutoLoginException : Exception
{
    public AutoLoginException(string message) : base(message)
    {
    }
}
