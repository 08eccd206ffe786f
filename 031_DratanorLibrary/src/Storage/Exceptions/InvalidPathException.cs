/*
 * Exception that carries the offending path with its message; a null path throws
 * ArgumentNullException from the constructor.
 */
using System;

namespace Dratanor.Library.Storage.Exceptions
{
    public class InvalidPathException : Exception
    {
        public InvalidPathException(string message, string path)
        :base(message)
        {
            Path = path ?? throw new ArgumentNullException("path");
        }

        public string Path { get; }
    }
}
