/*
 * Reads spreadsheet XML in two ways: a given range under a reading instruction, giving a result,
 * or the whole document into a cell array, with formulas left out by default.
 */
using System.Xml.Linq;
using Dratanor.Data.Infrastructure;
using Dratanor.Data.Readers.Excel;
using Dratanor.Data.Reading.Excel;

namespace Dratanor.Data.Readers.SpreadsheetML;

public interface ISpreadsheetMLReader {
  SpreadsheetMLReadResult Read(XDocument document, SpecificExcelRange excelRange, ReadingInstruction readingInstruction, bool readStructureProperties);
  CellData[,] Read(XDocument document, bool readFormulas = false);
}
