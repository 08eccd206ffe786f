/*
 * Exception type that carries only a caller-supplied message, with no parameterless or
 * inner-exception constructor.
 */
namespace Dratanor.Data.Readers.Excel.Exceptions
{
    using System;

    public class InvalidNamedRangeException : Exception
    {
        public InvalidNamedRangeException(string message) : base(message)
        {
        }
    }
}
