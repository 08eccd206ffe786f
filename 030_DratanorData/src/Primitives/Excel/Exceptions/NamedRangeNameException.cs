/*
 * Exception that carries only a message supplied by the thrower.
 */
namespace Dratanor.Data.Primitives.Excel.Exceptions
{
    using System;

    public class NamedRangeNameException : Exception
    {
        public NamedRangeNameException(string message) : base(message)
        {
        }
    }
}
