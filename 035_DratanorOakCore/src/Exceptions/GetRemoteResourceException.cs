/*
 * Serializable exception with a fixed message that always wraps the exception passed to it.
 */
using System;

namespace Dratanor.Oak.Core.Exceptions
{
    [Serializable]
    public sealed class GetRemoteResourceException : Exception
    {
        public GetRemoteResourceException(Exception innerException) : base ( "Failed to get remote resource", innerException )
        {

        }
    }
}
