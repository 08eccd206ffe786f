/*
 * Compass direction flags, each on its own bit; West | North gives 3, and all four together give
 * 15.
 */
using System;

namespace Dratanor.Oak.Core.Selections.Services;

[Flags]
public enum CellSelectionShoreState
{
    None = 0,
    West = 1,
    North = 2,
    East = 4,
    South = 8
}
