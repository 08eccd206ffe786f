/*
 * Describes the result of reading Excel data from the clipboard: the copied range, an optional
 * named range and workbook, the SpreadsheetML document, and whether the read was empty or faulted.
 */
using Dratanor.Data.Primitives;
using Dratanor.Data.Readers.Excel;
using Dratanor.Foundation;
using System;
using System.Xml.Linq;

namespace Dratanor.Data.Readers.Clipboard
{
    public interface IExcelClipboardReadResult
    {
        bool Empty { get; }

        SpecificExcelRange ExcelRange { get; }

        Exception Exception { get;  }

        bool Faulted { get; }

        Maybe<NamedRange> NamedRange { get; }

        XDocument SpreadsheetML { get; }

        Maybe<Workbook> Workbook { get; }
    }
}
