/*
 * Exception carrying only a message supplied by the caller; it takes no inner exception.
 */
using System;

namespace Dratanor.Oak.Core.Exceptions
{
    public class InvalidStructureException : Exception
    {
        public InvalidStructureException(string message)
            : base(message)
        {
        }
    }
}
