/*
 * Exception type with the usual message and inner-exception constructors. Here it is raised when a
 * window yields no accessible Excel object.
 */
namespace Dratanor.Data.Readers.Excel
{
    using System;

    public class ExcelResolutionException : Exception
    {
        public ExcelResolutionException()
        {
        }

        public ExcelResolutionException(string message) : base(message)
        {
        }

        public ExcelResolutionException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
