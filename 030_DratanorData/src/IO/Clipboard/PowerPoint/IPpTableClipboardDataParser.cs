/*
 * Parses table clipboard data into an XDocument; the Maybe result allows for no document.
 */
using System.Xml.Linq;
using Dratanor.Foundation;

namespace Dratanor.Data.IO.Clipboard.PowerPoint;

public interface IPpTableClipboardDataParser {
  Maybe<XDocument> ParseToXDocument(object powerPointTableData);
}
