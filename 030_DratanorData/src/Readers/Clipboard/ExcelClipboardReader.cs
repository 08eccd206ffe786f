/*
 * Reads what Excel puts on the clipboard and turns it into a workbook, a worksheet range, an
 * optional named range and the XML Spreadsheet document. The "Link" format decides everything: its
 * raw bytes are decoded to text, split on NUL characters and checked against the file-type
 * validator. If the Link text is missing or not an Excel link, the public reads return null and
 * skip the other formats. "OwnerLink" is matched with a regex to find a named range, and "XML
 * Spreadsheet" goes to the injected parser. HasExcelDataAsync runs the same Link path but turns
 * exceptions into a yes or no answer.
 */
using Dratanor.Data.IO.Clipboard.Exceptions;
using Dratanor.Data.Primitives;
using Dratanor.Data.Primitives.Excel;
using Dratanor.Data.Readers.Excel;
using Dratanor.Data.Readers.Excel.Exceptions;
using Dratanor.Library.Clipboard;
using Dratanor.Library.Serializable.Storage;
using System;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Xml.Linq;

namespace Dratanor.Data.Readers.Clipboard
{
    public class ExcelClipboardReader : IExcelClipboardReader
    {
        private readonly IClipboard _clipboard;
        private readonly IExcelFileTypeValidator _excelFileTypeValidator;
        private readonly IO.Clipboard.Excel.IExcelXmlSpreadsheetClipboardDataParser _excelXmlSpreadsheetClipboardDataParser;
        private readonly IFileService _fileService;

        public ExcelClipboardReader(IClipboard clipboard, IO.Clipboard.Excel.IExcelXmlSpreadsheetClipboardDataParser excelXmlSpreadsheetClipboardDataParser, IFileService fileService, IExcelFileTypeValidator excelFileTypeValidator)
        {
            _clipboard = clipboard;
            _excelXmlSpreadsheetClipboardDataParser = excelXmlSpreadsheetClipboardDataParser;
            _fileService = fileService;
            _excelFileTypeValidator = excelFileTypeValidator;
        }

        /// <summary>
        /// Thrown when the second Link component has no '[' or does not split into exactly two
        /// parts on ']'; the message includes that component.
        /// </summary>
        private ClipboardDataFormatException CreateClipboardDataFormatException(string path)
        {
            return new ClipboardDataFormatException($"We were unable to parse the path to the Excel file on the clipboard.  \nThe path was {path}");
        }

        /// <summary>
        /// Expects NUL-separated text "Excel", "&lt;path&gt;[&lt;book&gt;]&lt;sheet&gt;", "&lt;R1C1
        /// range&gt;". Returns null when the text is not an Excel link at all, but throws once it
        /// is one and is malformed.
        /// </summary>
        private LinkReadResult? ParseClipboardExcelAddress(string clipboardExcelAddress)
        {
            var excelAddressComponents = clipboardExcelAddress.Split(new[] { "\0" }, StringSplitOptions.RemoveEmptyEntries);
            if (excelAddressComponents.Length < 3 || string.Compare(excelAddressComponents[0], "Excel") != 0)
                return null;

            var pathPlusWorkbookName = excelAddressComponents[1];
            var listBracketIdx = pathPlusWorkbookName.IndexOf('[');
            if (listBracketIdx == -1)
                throw CreateClipboardDataFormatException(pathPlusWorkbookName);

            // When '[' is the first character there is no folder path in front of the book name,
            // so the workbook counts as unsaved and no Workbook is built.
            var isUnsavedWorkbook = pathPlusWorkbookName.Substring(0, listBracketIdx).Length == 0;
            // "C:/dir/[Book1.xlsx]Sheet1" splits into "C:/dir/[Book1.xlsx" and "Sheet1". A sheet
            // name containing ']' gives more than two parts and is rejected.
            var tokens = pathPlusWorkbookName.Split(new[] { ']' });
            if (tokens.Length != 2)
                throw CreateClipboardDataFormatException(pathPlusWorkbookName);

            Workbook workbook = null;

            if (!isUnsavedWorkbook)
            {
                // Removing '[' gives "C:/dir/Book1.xlsx", and the file name is the text after the
                // last '/', here "Book1.xlsx". With no '/', LastIndexOf returns -1 and the whole
                // path is used.
                var path = tokens[0].Replace("[", string.Empty);
                var fileName = path.Substring(path.LastIndexOf("/") + 1);
                // The text-data check comes first so those files raise
                // UnsupportedTextDataFileException, which HasExcelDataAsync reports as Excel data,
                // rather than the generic UnsupportedFileException.
                if (_excelFileTypeValidator.IsTextDataFileType(fileName))
                    throw new UnsupportedTextDataFileException(_fileService.GetExtension(fileName));

                if (!_excelFileTypeValidator.IsValidExcelFileType(fileName))
                    throw new UnsupportedFileException($"The file with name {fileName} was not a valid Excel file type.");

                workbook = new Workbook(_fileService.GetFilePath(path), true);
            }

            var worksheetName = tokens[1];
            var unparsedExcelRange = excelAddressComponents[2];
            // The third Link component must be an R1C1 reference; a null parse result means it was
            // not recognised.
            var parsedRange = Helpers.ExcelHelper.ParseR1C1ReferenceStyle(unparsedExcelRange);
            if (parsedRange == null)
                throw new InvalidRangeFormatException($"The Excel range format was not recognized. The range we parsed was: {unparsedExcelRange}");

            var range = new SpecificExcelRange(worksheetName, parsedRange);
            return new LinkReadResult(workbook, range);
        }

        private NamedRange? ParseClipboardNamedRange(string ownerLink)
        {
            // Matches a program id, a NUL, the sheet name up to '!', and then tries the
            // alternatives in order: an R1C1 range, a single R1C1 cell, or any text up to the next
            // NUL.
            var match = Regex.Match(
                ownerLink,
                @"(?<program>Excel\.Sheet(?:MacroEnabled)?\.\d+)\0(?<sheet>[^!]+)!" +
                @"((?<range>R[0-9]+C[0-9]+:R[0-9]+C[0-9]+)|(?<cell>R[0-9]+C[0-9]+)|(?<named>[^\0]+))",
                RegexOptions.Singleline
            );

            var worksheetNameGroup = match.Groups["sheet"];
            var rangeNameGroup = match.Groups["named"];
            // Only the last alternative produces a result. "Sheet1!Totals" returns
            // "Sheet1!Totals", while "Sheet1!R1C1:R2C3" fills the range group and returns null, as
            // does text with no match.
            if (worksheetNameGroup.Success && rangeNameGroup.Success)
                return new NamedRange($"{worksheetNameGroup.Value}!{rangeNameGroup.Value}");
            else
                return null;
        }

        private LinkReadResult? ParseLinkData(object? linkData)
        {
            var text = ReadToString(linkData);
            return text is null ? null : ParseClipboardExcelAddress(text);
        }

        private NamedRange? ParseOwnerLinkData(object? ownerLinkData)
        {
            var text = ReadToString(ownerLinkData);
            return text is null ? null : ParseClipboardNamedRange(text);
        }

        private async Task<LinkReadResult?> ReadLinkDataAsync()
        {
            var linkData = await _clipboard.GetDataAsync("Link");
            if (linkData is null)
                return null;

            return ParseLinkData(linkData);
        }

        /// <summary>
        /// Only byte arrays are decoded; clipboard data of any other type yields null, which the
        /// callers treat as "no data".
        /// </summary>
        private static string? ReadToString(object? @object)
        {
            if (@object is not byte[] array)
                return null;

            // The clipboard bytes are decoded as code page 1252, a single-byte encoding, so every
            // byte maps to one character and the NUL separators survive. .NET has the code page only
            // through its code pages provider.
            var encoding = CodePagesEncodingProvider.Instance.GetEncoding(1252);
            return encoding.GetString(array);
        }

        private async Task<XDocument?> ReadXmlSpreadsheetAsync()
        {
            var rawXmlSpreadsheetData = await _clipboard.GetDataAsync("XML Spreadsheet");
            if (rawXmlSpreadsheetData is null)
                return null;

            return _excelXmlSpreadsheetClipboardDataParser.ParseToXDocument(rawXmlSpreadsheetData);
        }

        /// <summary>
        /// Never throws. The clipboard exceptions listed return false without logging.
        /// </summary>
        public async Task<bool> HasExcelDataAsync()
        {
            try
            {
                return await ReadLinkDataAsync() is not null;
            }
            catch (UnsupportedTextDataFileException)
            {
                // A link to a text data file still counts as Excel content on the clipboard, even
                // though reading it would fail.
                return true;
            }
            catch (ClipboardCantOpenException) { return false; }
            catch (ClipboardCantCloseException) { return false; }
            catch (ClipboardBadDataException) { return false; }
            catch (ClipboardOutOfMemoryException) { return false; }
            catch (Exception ex)
            {
                // Malformed links, for example ClipboardDataFormatException or
                // InvalidRangeFormatException, land here: they are logged and reported as no Excel
                // data.
                Logging.Logger.Log(ex);
                return false;
            }
        }

        public async Task<ExcelClipboardReadResult?> ReadAsync()
        {
            // Unlike HasExcelDataAsync, parse exceptions propagate. OwnerLink and XML Spreadsheet
            // are read only after a valid Link, and either may be null in the result.
            var readResult = await ReadLinkDataAsync();
            if (readResult is null)
                return null;

            var namedRange = await ReadOwnerLinkDataAsync();
            var xmlSpreadsheetData = await ReadXmlSpreadsheetAsync();

            return new ExcelClipboardReadResult(readResult.Workbook, readResult.Range, namedRange, xmlSpreadsheetData);
        }

        public async Task<ExcelClipboardReadResult?> ReadExcelAddressAsync()
        {
            // Reads only the Link format, so the named range and XML parts of the result are
            // always null.
            var readResult = await ReadLinkDataAsync();
            return readResult is null
                ? null
                : new ExcelClipboardReadResult(readResult.Workbook, readResult.Range, null, null);
        }

        public async Task<NamedRange?> ReadOwnerLinkDataAsync()
        {
            // Does not depend on the Link format and can be called on its own.
            var linkData = await _clipboard.GetDataAsync("OwnerLink");
            return linkData is null ? null : ParseOwnerLinkData(linkData);
        }

        /// <summary>
        /// Workbook is null when the link points to an unsaved workbook.
        /// </summary>
        private sealed record LinkReadResult(Workbook Workbook, SpecificExcelRange Range);
    }
}
