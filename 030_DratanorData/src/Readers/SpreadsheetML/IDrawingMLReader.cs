/*
 * Reads a drawing XML document into a two-dimensional array of cell data.
 */
using System.Xml.Linq;
using Dratanor.Data.Infrastructure;

namespace Dratanor.Data.Readers.SpreadsheetML;

public interface IDrawingMLReader {
  CellData[,] Read(XDocument document);
}
