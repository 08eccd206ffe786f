namespace Dratanor.Oak.Core.PlotRendering.Modules;

/// <summary>
/// Where the vertical track of a level difference in a horizontal plot sits: its X, and how its
/// label is anchored to it.
/// </summary>
public sealed record HorizontalPlacementInfo(double X, HorizontalAnchorPoint Anchor);
