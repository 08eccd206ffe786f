/*
 * Parses spreadsheet XML clipboard data, given as an object, into an XDocument.
 */
using System.Xml.Linq;

namespace Dratanor.Data.IO.Clipboard.Excel;

public interface IExcelXmlSpreadsheetClipboardDataParser {
  XDocument ParseToXDocument(object xmlData);
}
