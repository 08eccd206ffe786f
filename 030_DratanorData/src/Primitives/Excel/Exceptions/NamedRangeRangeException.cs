/*
 * Exception type that takes only a message; it has no parameterless or inner-exception
 * constructor.
 */
namespace Dratanor.Data.Primitives.Excel.Exceptions
{
    using System;

    public class NamedRangeRangeException : Exception
    {
        public NamedRangeRangeException(string message) : base(message)
        {
        }
    }
}
