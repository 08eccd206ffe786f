/*
 * Thrown by ExcelService when a workbook name lookup reports ObjectModelSuspendedException.
 */
using System;

namespace Dratanor.Data.Excel.Exceptions
{
    public sealed class ExcelSuspendedException : Exception
    {
    }
}
