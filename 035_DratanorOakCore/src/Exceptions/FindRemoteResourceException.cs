/*
 * Serializable exception with the fixed message "Failed to find remote resource", optionally
 * wrapping the exception that caused it.
 */
using System;

namespace Dratanor.Oak.Core.Exceptions
{
    [Serializable]
    public sealed class FindRemoteResourceException : Exception
    {
        public FindRemoteResourceException() : base ( "Failed to find remote resource" )
        {

        }

        public FindRemoteResourceException(Exception innerException) : base ( "Failed to find remote resource", innerException )
        {

        }
    }
}
