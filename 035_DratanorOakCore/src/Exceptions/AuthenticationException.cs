/*
 * Authentication failure exception; one constructor wraps an AutoLoginException, reusing its
 * message as this message.
 */
namespace Dratanor.Oak.Core.Exceptions;

public class AuthenticationException : Exception
{
    public AuthenticationException(WebApi.Exceptions.AutoLoginException innerException)
        : base(innerException.Message, innerException) { }

    public AuthenticationException(string message) : base(message) { }
}
