using System;

namespace Dratanor.Office.Exceptions
{
    /// <summary>
    /// The host object behind a wrapper is gone, for instance deleted or disconnected.
    /// </summary>
    public class InvalidObjectException : Exception
    {
        public InvalidObjectException(Exception innerException)
            : base("The host object is no longer valid.", innerException)
        {
        }
    }
}
