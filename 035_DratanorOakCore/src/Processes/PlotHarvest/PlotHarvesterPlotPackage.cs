using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;

namespace Dratanor.Oak.Core.Processes.PlotHarvest;

/// <summary>
/// Captures a plot graph and its associated plot nodes and plot cross nodes for further use in layout modifications.
/// </summary>
/// <param name="PlotAnnotation">The plot graph.</param>
/// <param name="Nodes">The plot nodes.</param>
/// <param name="PlotCrossNodes">The plot cross nodes.</param>
public record PlotHarvesterPlotPackage(
    IPlotSyntaxAnnotation PlotAnnotation,
    IEnumerable<PlotHarvesterPlotNode> Nodes,
    IEnumerable<PlotHarvesterCrossNode> PlotCrossNodes,
    int LayerIndex,
    int ValueAxisIndex,
    int ValueAxisOrdinal)
{
    /// <summary>
    /// Only the first layer owns primary visuals, keeping later layers from adding them again.
    /// </summary>
    public bool IsResponsiblePrimaryVisuals => LayerIndex == 0;
    /// <summary>
    /// Value axis visuals belong to the package at axis index zero alone.
    /// </summary>
    public bool IsResponsibleValueAxisVisuals => ValueAxisIndex == 0;
    /// <summary>
    /// Only the package with value axis ordinal zero owns auxiliary visuals, so they are drawn
    /// once.
    /// </summary>
    public bool IsResponsibleAuxiliaries => ValueAxisOrdinal == 0;
    public ValueAxisKey ValueAxisKey => PlotAnnotation.ValueAxisConfiguration.ValueAxisKey;
}
