/*
 * A plain Exception subclass whose two constructors take a message, optionally with an inner
 * exception as cause.
 */
using System;

namespace Dratanor.Oak.Core.Exceptions
{
    public class SetReleaseTrackException : Exception
    {
        public SetReleaseTrackException(string message) : base(message) { }
        public SetReleaseTrackException(string message, Exception innerException) : base(message, innerException) { }
    }
}
