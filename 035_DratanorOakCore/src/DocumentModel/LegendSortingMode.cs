namespace Dratanor.Oak.Core.DocumentModel;

/// <summary>
/// The order a chart legend lists its series in, relative to how the chart draws them.
/// </summary>
public enum LegendSortingMode
{
    Unspecified,
    Visual,
    ReversedVisual,
}
