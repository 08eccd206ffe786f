namespace Dratanor.Oak.Core.Chart;

/// <summary>
/// The gridlines a plot can draw: horizontal ones across its value axis, vertical ones across its
/// categories.
/// </summary>
public sealed record PlotDefinitionGridlineSupport(bool Horizontal, bool Vertical);
