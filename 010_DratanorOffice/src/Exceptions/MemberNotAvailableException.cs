using System;

namespace Dratanor.Office.Exceptions
{
    /// <summary>
    /// The host object does not offer the member that was asked for in its current state.
    /// </summary>
    public class MemberNotAvailableException : Exception
    {
        public MemberNotAvailableException(Exception innerException)
            : base("The member is not available on this host object.", innerException)
        {
        }
    }
}
