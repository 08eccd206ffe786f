/*
 * Immutable record holding the start and end positions of one category axis cell, each changeable
 * through init.
 */
using Dratanor.Elements.Primitives;
using Dratanor.Library;
using Dratanor.Oak.Core.Elements;

namespace Dratanor.Oak.Core.PlotRendering;

public record CategoryAxisCell(double Start, double End)
{
    public double Start { get; init; } = Start;
    public double End { get; init; } = End;
}
