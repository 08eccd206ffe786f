/*
 * Exception that carries a worksheet name, which also becomes its message. A null name raises
 * ArgumentNullException.
 */
using System;

namespace Dratanor.Data.Excel.Exceptions
{
    public sealed class WorksheetNotFoundException : Exception
    {
        public WorksheetNotFoundException(string worksheetName) : base(worksheetName)
        {
            WorksheetName = worksheetName ?? throw new ArgumentNullException(nameof(worksheetName));
        }
        
        public string WorksheetName { get; }
    }
}
