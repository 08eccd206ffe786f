/*
 * Parameterless exception with no custom message and no inner exception.
 */
using System;

namespace Dratanor.Oak.Core.Exceptions
{
    public class DownloadInProgressException : Exception
    {
        public DownloadInProgressException()
            : base()
        {
        }
    }
}
