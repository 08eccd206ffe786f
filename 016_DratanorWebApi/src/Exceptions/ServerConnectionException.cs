/*
 * Wraps a failure to reach the server under the fixed message "Cloud connection failed" and keeps
 * the original exception as InnerException. It adds no state, so serialization only defers to the
 * base.
 */
using System;
using System.Runtime.Serialization;

namespace Dratanor.WebApi.Exceptions;

[Serializable]
public sealed class ServerConnectionException : Exception
{
    private ServerConnectionException(
        SerializationInfo info,
        StreamingContext context) : base(info, context)
    {
    }

    public ServerConnectionException()
    {
    }

    public ServerConnectionException(Exception innerException) : base("Cloud connection failed", innerException)
    {
    }
}
