/*
 * Parameterless exception; UserViewableException maps it to a request to save the Excel file.
 */
using System;

namespace Dratanor.Oak.Core.Exceptions
{
    public class UnsavedFileException : Exception
    {
        public UnsavedFileException()
            : base()
        {
        }
    }
}
