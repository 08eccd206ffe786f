/*
 * Raised when the accessible object of an Excel window cannot be cast to the interop Window
 * interface.
 */
namespace Dratanor.Data.Readers.Excel
{
    using System;

    public class InteropInterfaceMismatchException : Exception
    {
        public InteropInterfaceMismatchException() : base("Mismatch in interop interfaces detected")
        {
        }
    }
}
