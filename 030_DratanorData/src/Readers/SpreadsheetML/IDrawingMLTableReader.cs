/*
 * Reads a graphic's table into a raw data builder that still needs dimension definitions.
 */
using Dratanor.Data.Infrastructure;
using Dratanor.DrawingML.Primitives;

namespace Dratanor.Data.Readers.SpreadsheetML;

public interface IDrawingMLTableReader {
  RawData<ContentCell>.Builder Read(Graphic graphic);
}
