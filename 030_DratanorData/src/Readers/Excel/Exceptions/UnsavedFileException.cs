using System;

namespace Dratanor.Data.Readers.Excel.Exceptions {
    /// <summary>
    /// The exception of trying to read an excel file that isn't saved.
    /// </summary>
    public sealed class UnsavedFileException : Exception {
        /// <summary>
        /// Parameterless constructor only, so the base Exception message applies.
        /// </summary>
        public UnsavedFileException() {
        }
    }
}
