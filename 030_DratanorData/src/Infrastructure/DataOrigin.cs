using System;

namespace Dratanor.Data.Infrastructure;

/// <summary>
/// There is no zero member, so default(DataOrigin) is unnamed. Several bits may be set together.
/// Calculated marks a cell whose value the table itself holds or computes; Spill marks a cell
/// filled by a formula's array result.
/// </summary>
[Flags]
public enum DataOrigin {
  External = 1 << 0,
  Embedded = 1 << 1,
  Calculated = 1 << 2,
  Spill = 1 << 3
}
