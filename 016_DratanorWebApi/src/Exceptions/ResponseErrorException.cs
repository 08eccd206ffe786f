/*
 * Turns a failed HTTP response from a named request into an exception whose message combines the
 * request name, numeric status, reason phrase and a text, and keeps the status as
 * ResponseStatusCode. GetObjectData stores that code and the private constructor restores it.
 */
using System;
using System.Net.Http;
using System.Runtime.Serialization;

namespace Dratanor.WebApi.Exceptions;

[Serializable]
public sealed class ResponseErrorException : Exception
{
    private ResponseErrorException(
        SerializationInfo info,
        StreamingContext context) : base(info, context)
    {
        // The key must match the one written in GetObjectData, or the value is not found when
        // deserializing.
        this.ResponseStatusCode = info.GetInt32(nameof(this.ResponseStatusCode));
    }

    /// <summary>
    /// Leaves ResponseStatusCode at 0.
    /// </summary>
    public ResponseErrorException()
    {
    }

    /// <summary>
    /// For requestName "GetLicense", status 404 with reason "Not Found" and message "x", the
    /// message is "GetLicense request failed (404 Not Found): x".
    /// </summary>
    public ResponseErrorException(string requestName, HttpResponseMessage response, string message) : base($"{requestName} request failed ({(int)response.StatusCode} {response.ReasonPhrase}): {message}")
    {
        this.ResponseStatusCode = (int)response.StatusCode;
    }

    /// <summary>
    /// The form ApiClient calls: the parsed body is not kept, the raw content becomes the message.
    /// </summary>
    public ResponseErrorException(string requestName, HttpResponseMessage response, object body, string content) : this(requestName, response, content)
    {
    }

    public int ResponseStatusCode { get; }

    public override void GetObjectData(SerializationInfo info, StreamingContext context)
    {
        if (info == null)
        {
            throw new ArgumentNullException(nameof(info));
        }
        info.AddValue(nameof(this.ResponseStatusCode), this.ResponseStatusCode);
        base.GetObjectData(info, context);
    }
}
