namespace Dratanor.Oak.Core.PlotRendering;

/// <summary>
/// Where an auxiliary shape (arrow end, counter, rectangle) is anchored: an absolute position, a
/// data point or another auxiliary shape.
/// </summary>
public interface IAuxiliaryShapeInteractionPoint
{
}
