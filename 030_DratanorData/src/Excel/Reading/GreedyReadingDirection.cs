/*
 * Flags for which directions to read greedily; ColumnsAndRows sets both bits, value 3.
 */
using System;

namespace Dratanor.Data.Excel.Reading;

[Flags]
public enum GreedyReadingDirection {
  None = 0,
  Columns = 1,
  Rows = 2,
  ColumnsAndRows = Columns | Rows
}
