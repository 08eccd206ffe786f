/*
 * A plain Exception subclass whose two constructors take a message, optionally with an inner
 * exception as cause.
 */
using System;

namespace Dratanor.Oak.Core.Exceptions
{
    public class SoftwareUpdateException : Exception
    {
        public SoftwareUpdateException(string message) : base(message) { }
        public SoftwareUpdateException(string message, Exception innerException) : base(message, innerException) { }
    }
}
