/*
 * Namespace URIs; the Workbook, Worksheet, Names, Table and Name lookups here all use SPREADSHEET.
 */
namespace Dratanor.SpreadsheetML;

public static class NameSpace
{
    public const string HTML40 = "http://www.w3.org/TR/REC-html40";
    public const string SPREADSHEET = "urn:schemas-microsoft-com:office:spreadsheet";
}
