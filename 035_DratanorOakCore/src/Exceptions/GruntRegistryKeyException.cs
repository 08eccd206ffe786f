/*
 * Exception carrying only a message supplied by the caller, with no inner exception.
 */
using System;

namespace Dratanor.Oak.Core.Exceptions
{
    public class GruntRegistryKeyException : Exception
    {
        public GruntRegistryKeyException(string message)
            : base( message)
        {
        }
    }
}
