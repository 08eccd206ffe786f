/*
 * Thrown by ExcelService when no running Excel session has the workbook open.
 */
using System;

namespace Dratanor.Data.Readers.Excel.Exceptions
{
    public class WorkbookNotOpenException : Exception
    {
    }
}
