/*
 * Internal exception type that holds only a message, optionally with an inner exception, and adds
 * no data of its own.
 */
using System;

namespace Dratanor.Serialization.Exceptions
{
    internal sealed class FrozenException : Exception
    {
        public FrozenException(string message)
            : base(message)
        {
        }

        public FrozenException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
