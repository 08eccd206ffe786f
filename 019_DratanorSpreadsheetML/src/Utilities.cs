namespace Dratanor.SpreadsheetML;

/// <summary>
/// Names shared by the SpreadsheetML readers.
/// </summary>
internal static class Utilities
{
    public const string SpreadsheetNamespace = NameSpace.SPREADSHEET;
}
