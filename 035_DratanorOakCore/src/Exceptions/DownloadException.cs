/*
 * Exception for download failures, built from a message and, optionally, the exception that caused
 * it.
 */
using System;

namespace Dratanor.Oak.Core.Exceptions
{
    public class DownloadException : Exception
    {
        public DownloadException(string message)
            : base ( message )
        {
        }

        public DownloadException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
