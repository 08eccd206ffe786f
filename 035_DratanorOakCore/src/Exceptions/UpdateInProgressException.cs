/*
 * Exception with only a parameterless constructor, so it carries the default message and no inner
 * exception.
 */
using System;

namespace Dratanor.Oak.Core.Exceptions
{
    public class UpdateInProgressException : Exception
    {
        public UpdateInProgressException() : base()
        {
        }
    }
}
