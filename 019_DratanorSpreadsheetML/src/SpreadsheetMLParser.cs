/*
 * Reads a SpreadsheetML XDocument into a Workbook: the root must be a Workbook element in the
 * spreadsheet namespace, and that element is handed to Workbook.Read.
 */
using System;
using System.Linq;
using System.Xml.Linq;

namespace Dratanor.SpreadsheetML;

public static class SpreadsheetMLParser
{
    static readonly XName s_workbook = XName.Get("Workbook", NameSpace.SPREADSHEET);

    public static Workbook ReadSpreadSheetML(XDocument document)
    {
        ArgumentNullException.ThrowIfNull(document);
        // Elements on an XDocument looks only at the root element, so a root with any other name
        // or namespace gives zero matches.
        var workbooks = document.Elements(s_workbook).ToArray();
        if (workbooks.Length > 1)
            throw new InvalidOperationException("Multiple workbooks unspported");
        if (workbooks.Length == 0)
            throw new InvalidOperationException("Must have at least one workbook");
        return Workbook.Read(workbooks[0]);
    }
}
