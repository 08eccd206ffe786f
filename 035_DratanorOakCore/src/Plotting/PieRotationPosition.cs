/*
 * The position used with pie rotation: start, center or end.
 */
namespace Dratanor.Oak.Core.Plotting;

public enum PieRotationPosition
{
    Start,

    Center,

    End,
}
