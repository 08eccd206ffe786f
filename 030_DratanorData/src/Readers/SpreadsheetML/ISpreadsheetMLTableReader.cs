/*
 * Reads a table into a raw data builder using a string-keyed style lookup; as in DataConverter,
 * the builder still needs definitions.
 */
using System.Collections.Immutable;
using Dratanor.Data.Infrastructure;
using Dratanor.Data.Reading.Excel;
using Dratanor.SpreadsheetML;

namespace Dratanor.Data.Readers.SpreadsheetML;

public interface ISpreadsheetMLTableReader {
  RawData<ContentCell>.Builder Read(ITable table, ImmutableDictionary<string, Style> styles, ReadingInstruction readingInstruction);
}
