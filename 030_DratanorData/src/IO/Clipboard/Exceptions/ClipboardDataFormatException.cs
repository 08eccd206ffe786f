using System;

namespace Dratanor.Data.IO.Clipboard.Exceptions
{
    /// <summary>
    /// Exception for when data on the clip board could not be parsed because it is either malformed or has an unexpected format.
    /// </summary>
    public sealed class ClipboardDataFormatException : Exception
    {
        /// <summary>
        /// Thrown when clipboard data cannot be parsed.
        /// </summary>
        public ClipboardDataFormatException(string message) : base(message)
        {
        }
    }
}
