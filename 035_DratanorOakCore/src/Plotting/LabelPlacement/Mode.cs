/*
 * Label placement modes: a percentage across, or pixels from an edge.
 */
namespace Dratanor.Oak.Core.Plotting.LabelPlacement;

public enum Mode
{
    PercentageAcross,

    PixelsFromEdge,
}
