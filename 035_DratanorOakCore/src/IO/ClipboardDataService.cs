using System.Globalization;
using Dratanor.Data.IO.Clipboard.Excel;
using Dratanor.Data.IO.Clipboard.Exceptions;
using Dratanor.Data.IO.Clipboard.PowerPoint;
using Dratanor.Data.Infrastructure;
using Dratanor.Data.Parsing;
using Dratanor.Foundation;
using Dratanor.Library.Clipboard;

namespace Dratanor.Oak.Core.IO;

/// <summary>
/// Tells whether the clipboard holds cells: an Excel range (its XML Spreadsheet data), a
/// PowerPoint table, or plain text. Excel's data is looked at first, then the table's, as Excel
/// also offers text for a copied range.
/// </summary>
public sealed class ClipboardDataService : IClipboardDataService
{
    private static readonly StringToInlineParser s_parser = StringToInlineParser.CreateDefault();

    private readonly IClipboard _clipboard;
    private readonly IExcelXmlSpreadsheetClipboardDataParser _excelXmlSpreadsheetClipboardDataParser;
    private readonly IPpTableClipboardDataParser _ppTableClipboardDataParser;

    public ClipboardDataService(IClipboard clipboard,
        IExcelXmlSpreadsheetClipboardDataParser excelXmlSpreadsheetClipboardDataParser,
        IPpTableClipboardDataParser ppTableClipboardDataParser)
    {
        _clipboard = clipboard ?? throw new ArgumentNullException(nameof(clipboard));
        _excelXmlSpreadsheetClipboardDataParser = excelXmlSpreadsheetClipboardDataParser ??
            throw new ArgumentNullException(nameof(excelXmlSpreadsheetClipboardDataParser));
        _ppTableClipboardDataParser = ppTableClipboardDataParser ??
            throw new ArgumentNullException(nameof(ppTableClipboardDataParser));
    }

    public bool CanParseClipboardDataToTextContent() =>
        CanParseClipboardDataToTextContentAsync(CultureInfo.CurrentCulture).GetAwaiter().GetResult();

    /// <summary>
    /// Data in a cell format that its parser refuses counts as nothing to paste. The clipboard's
    /// own exceptions (busy, bad data) reach the caller.
    /// </summary>
    public async Task<bool> CanParseClipboardDataToTextContentAsync(CultureInfo culture)
    {
        try
        {
            var xmlSpreadsheetFormat = ClipboardFormat.XMLSpreadsheet.ToDataFormat();
            if (await _clipboard.ContainsDataAsync(xmlSpreadsheetFormat))
            {
                var xmlSpreadsheetData = await _clipboard.GetDataAsync(xmlSpreadsheetFormat);
                return xmlSpreadsheetData != null &&
                       _excelXmlSpreadsheetClipboardDataParser.ParseToXDocument(xmlSpreadsheetData) != null;
            }

            var powerPointTableFormat = ClipboardFormat.PowerPointTable.ToDataFormat();
            if (await _clipboard.ContainsDataAsync(powerPointTableFormat))
            {
                var powerPointTableData = await _clipboard.GetDataAsync(powerPointTableFormat);
                return powerPointTableData != null &&
                       _ppTableClipboardDataParser.ParseToXDocument(powerPointTableData).HasValue;
            }
        }
        catch (ClipboardDataFormatException)
        {
            return false;
        }

        return !string.IsNullOrEmpty(await _clipboard.GetTextAsync());
    }

    /// <summary>
    /// Read from the clipboard's text, which Excel and PowerPoint also put there for copied cells:
    /// a line a row, a tab between cells, each cell read as a date, a number or text in
    /// <paramref name="culture"/>. Rows of fewer cells are filled with empty ones.
    /// </summary>
    public async Task<Maybe<Text[,]>> ParseClipboardDataToTextContentAsync(CultureInfo culture)
    {
        var text = await _clipboard.GetTextAsync();
        if (string.IsNullOrEmpty(text))
        {
            return Maybe<Text[,]>.Empty;
        }

        // A copied range ends with a line break, which starts no row.
        var rows = text.Replace("\r\n", "\n").TrimEnd('\n').Split('\n').Select(x => x.Split('\t')).ToArray();
        var cells = new Text[rows.Length, rows.Max(x => x.Length)];
        for (var row = 0; row < cells.GetLength(0); row++)
        {
            for (var column = 0; column < cells.GetLength(1); column++)
            {
                cells[row, column] = column < rows[row].Length && s_parser.TryParse(rows[row][column], culture, TextStyle.Empty, out var inline)
                    ? Text.FromInline(inline)
                    : Text.Empty;
            }
        }

        return cells;
    }
}
