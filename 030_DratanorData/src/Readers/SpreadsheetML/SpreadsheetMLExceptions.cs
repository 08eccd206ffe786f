using System.Xml.Linq;

namespace Dratanor.Data.Readers.SpreadsheetML;

/// <summary>
/// The cells read do not fill the requested range, because some of its columns or rows are hidden.
/// </summary>
public sealed class HiddenDimensionsException : Exception
{
    public HiddenDimensionsException() : base("The range holds hidden columns or rows.")
    {
    }
}

/// <summary>
/// The document does not announce itself as a SpreadsheetML workbook.
/// </summary>
public sealed class InvalidProcessingInstructionException(string message, XDocument document) : Exception(message)
{
    public XDocument Document { get; } = document;
}

/// <summary>
/// The workbook does not hold the data the reader can take.
/// </summary>
public sealed class InvalidSpreadsheetMLDataException(string message, XDocument document) : Exception(message)
{
    public XDocument Document { get; } = document;
}
