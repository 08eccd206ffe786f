/*
 * Flags for which parts of content an equality check compares; All leaves out RenderedValue, and
 * AllRendered leaves out Value.
 */
using System;

namespace Dratanor.Data.Infrastructure;

[Flags]
public enum ContentConfig {
  None = 0,
  Value = 1 << 0,
  TextStyle = 1 << 1,
  InteriorStyle = 1 << 2,
  ValueFormat = 1 << 3,
  RenderedValue = 1 << 4,
  All = Value | TextStyle | InteriorStyle | ValueFormat,
  AllRendered = TextStyle | InteriorStyle | ValueFormat | RenderedValue
}
