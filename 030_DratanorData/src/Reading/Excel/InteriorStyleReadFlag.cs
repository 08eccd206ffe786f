/*
 * Flags for which interior style parts to read; All sets all four bits, value 15.
 */
using System;

namespace Dratanor.Data.Reading.Excel;

[Flags]
public enum InteriorStyleReadFlag {
  None = 0,
  Background = 1 << 0,
  Pattern = 1 << 1,
  PatternColor = 1 << 2,
  Borders = 1 << 3,

  All = Background | Pattern | PatternColor | Borders
}
