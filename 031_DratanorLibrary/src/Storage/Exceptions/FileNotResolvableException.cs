/*
 * Exception that carries a path along with the message and inner cause; a null path makes the
 * constructor throw ArgumentNullException instead.
 */
using System;

namespace Dratanor.Library.Storage.Exceptions
{
    public class FileNotResolvableException : Exception
    {
        public FileNotResolvableException(string message, string path, Exception innerException)
        :base(message, innerException)
        {
            Path = path ?? throw new ArgumentNullException("path");
        }

        public string Path { get; }
    }
}
