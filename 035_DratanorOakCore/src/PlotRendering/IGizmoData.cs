namespace Dratanor.Oak.Core.PlotRendering;

/// <summary>
/// The data a gizmo is built from, as collected while a plot is rendered.
/// </summary>
public interface IGizmoData
{
}
