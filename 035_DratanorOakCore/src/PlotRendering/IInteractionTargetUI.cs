namespace Dratanor.Oak.Core.PlotRendering;

/// <summary>
/// An <see cref="IInteractionTarget"/> resolved to the indices of the rendered plot.
/// </summary>
public interface IInteractionTargetUI
{
}
