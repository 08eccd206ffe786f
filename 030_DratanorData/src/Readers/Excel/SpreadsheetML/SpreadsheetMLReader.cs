/*
 * Turns a parsed SpreadsheetML XDocument into a Workbook. It requires exactly one
 * namespace-qualified Workbook element at the document's top level and hands that element to
 * Workbook.Read.
 */
using System;
using System.Linq;
using System.Xml.Linq;

namespace Dratanor.Data.Readers.Excel.SpreadsheetML
{
    public static class SpreadsheetMLReader
    {
        public static Workbook ReadSpreadSheetML(XDocument document)
        {
            if (document == null)
            {
                throw new ArgumentNullException(nameof(document));
            }

            var workbooks = document.Elements(s_workbook).ToArray();
            if (workbooks.Length > 1)
            {
                throw new InvalidOperationException("Multiple workbooks unspported");
            }

            // A root element with another name, or a Workbook without the spreadsheet namespace,
            // gives zero matches and lands here.
            if (workbooks.Length == 0)
            {
                throw new InvalidOperationException("Must have at least one workbook");
            }

            return Workbook.Read(workbooks[0]);
        }

        private static XName s_workbook = XName.Get("Workbook", NameSpace.SPREADSHEET);
    }
}
