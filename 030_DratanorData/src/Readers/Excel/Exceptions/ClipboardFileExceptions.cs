using System;

namespace Dratanor.Data.Readers.Excel.Exceptions {
    /// <summary>
    /// The workbook on the clipboard is of a file type that holds no spreadsheet.
    /// </summary>
    public sealed class UnsupportedFileException(string message) : Exception(message) {
    }

    /// <summary>
    /// The workbook on the clipboard is a text data file (such as .csv), which cannot be a data source.
    /// </summary>
    public sealed class UnsupportedTextDataFileException(string extension) : Exception($"Text data files ({extension}) are not supported.") {
        public string Extension { get; } = extension;
    }

    /// <summary>
    /// The range on the clipboard is not in a reference form the reader knows.
    /// </summary>
    public sealed class InvalidRangeFormatException(string message) : Exception(message) {
    }
}
