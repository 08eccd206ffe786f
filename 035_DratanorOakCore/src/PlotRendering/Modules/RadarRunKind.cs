/*
 * The kinds of run in a radar plot: closed, partial or lone.
 */
namespace Dratanor.Oak.Core.PlotRendering.Modules;

public enum RadarRunKind
{
    Closed,

    Partial,

    Lone,
}
