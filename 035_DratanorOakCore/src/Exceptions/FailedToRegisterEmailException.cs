/*
 * Exception that either takes a plain message, or reuses an AutoLoginException's message and wraps
 * that exception as its inner exception.
 */
using System;
using Dratanor.WebApi.Exceptions;

namespace Dratanor.Oak.Core.Exceptions
{
    public class FailedToRegisterEmailException : Exception
    {
        /// <summary>
        /// innerException must not be null, because its Message is read to build the base
        /// exception.
        /// </summary>
        public FailedToRegisterEmailException(AutoLoginException innerException)
            : base(innerException.Message, innerException)
        {
        }

        public FailedToRegisterEmailException(string message)
            : base(message)
        {
        }
    }
}
