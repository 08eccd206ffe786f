/*
 * Exception thrown when the active workbook or worksheet cannot be resolved; offers the three
 * standard exception constructors.
 */
using System;

namespace Dratanor.Excel
{
    public class ResolutionException : Exception
    {
        public ResolutionException()
        { }

        public ResolutionException(string message)
            : base(message)
        { }

        public ResolutionException(string message, Exception innerException)
            : base(message, innerException)
        { }
    }
}
