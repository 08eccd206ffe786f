namespace Dratanor.Oak.Core.PlotRendering;

/// <summary>
/// A point of a chart an auxiliary (level difference, callout ...) is anchored to, named by the
/// keys of the chart's structure so that it survives data changes.
/// </summary>
public interface IInteractionTarget
{
}
