/*
 * Exception with parameterless and message constructors; the parameterless one satisfies the new()
 * constraint of FailWorkbookResolver.
 */
namespace Dratanor.Data.Readers.Excel.Exceptions
{
    using System;

    public class WorkbookResolutionException : Exception
    {
        public WorkbookResolutionException()
        {
        }

        public WorkbookResolutionException(string message) : base(message)
        {
        }
    }
}
