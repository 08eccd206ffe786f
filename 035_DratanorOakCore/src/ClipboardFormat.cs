/*
 * Clipboard formats the application distinguishes, each with a fixed numeric value from 0 to 7.
 */
namespace Dratanor.Oak.Core
{
    public enum ClipboardFormat
    {
        Csv = 0,
        HTML = 1,
        Text = 2,
        UnicodeText = 3,
        GruntData = 4,
        ExcelData = 5,
        XMLSpreadsheet = 6,
        PowerPointTable = 7,
    }
}
