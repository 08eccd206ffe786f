/*
 * Defines an exception type whose only constructor wraps a message and an inner exception.
 */
namespace Dratanor.Office.EventArguments
{
    using System;

    public class ExceededMaximumPlaceholdersException : Exception
    {
        /// <summary>
        /// Both arguments go unchanged to the base Exception constructor.
        /// </summary>
        public ExceededMaximumPlaceholdersException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
