/*
 * Serializable exception with a fixed message about scoring a remote resource, created with or
 * without the exception that caused it.
 */
using System;

namespace Dratanor.Oak.Core.Exceptions
{
    [Serializable]
    public sealed class ScoreRemoteResourceException : Exception
    {
        public ScoreRemoteResourceException() : base ( "Failed to score remote resource" )
        {

        }

        public ScoreRemoteResourceException(Exception innerException) : base ( "Failed to score remote resource", innerException )
        {

        }
    }
}
