/*
 * Exception type with only a parameterless constructor, carrying no message or data.
 */
using System;

namespace Dratanor.Excel
{
    public class NoWorksheetsException : Exception
    {
        public NoWorksheetsException() { }
    }
}
