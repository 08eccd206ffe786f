/*
 * The compass anchor for pie rotation: N, E, S or W.
 */
namespace Dratanor.Oak.Core.Plotting;

public enum PieRotationAnchor
{
    N,

    E,

    S,

    W,
}
