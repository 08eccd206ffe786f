/*
 * A run of indices with a start, an end and a count, which can be enumerated as integers.
 */
using System.Collections.Generic;

namespace Dratanor.Data.Primitives;

public interface IDimensionSpan : IEnumerable<int> {
  int Count { get; }
  int End { get; }
  int Start { get; }
}
