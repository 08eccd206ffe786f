using System;

namespace Dratanor.Data.Infrastructure;

/// <summary>
/// There is no zero member, so default(DataOrigin) is unnamed. Both bits may be set together.
/// </summary>
[Flags]
public enum DataOrigin {
  External = 1 << 0,
  Embedded = 1 << 1
}
