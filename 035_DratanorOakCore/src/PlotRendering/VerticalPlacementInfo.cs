/*
 * Immutable record pairing a Y coordinate with a vertical anchor point.
 */
namespace Dratanor.Oak.Core.PlotRendering;

public sealed record VerticalPlacementInfo(double Y, VerticalAnchorPoint Anchor);
