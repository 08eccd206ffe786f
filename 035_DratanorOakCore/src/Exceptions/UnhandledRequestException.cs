/*
 * Exception with the three standard constructors: no arguments, a message, or a message with an
 * inner exception. UserViewableException maps it to a message about being unable to retrieve
 * workbook data.
 */
using System;

namespace Dratanor.Oak.Core.Exceptions
{
    public class UnhandledRequestException : Exception
    {
        public UnhandledRequestException()
            : base()
        {
        }

        public UnhandledRequestException(string message)
            : base(message)
        {
        }

        public UnhandledRequestException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
