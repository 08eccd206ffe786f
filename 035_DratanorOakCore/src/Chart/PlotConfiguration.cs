using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Migration;

namespace Dratanor.Oak.Core.Chart;

/// <summary>
/// The behaviour switches a plot is built and laid out with. Charts take them from the version flags
/// they were saved with, so a chart keeps its layout when newer behaviour is added.
/// </summary>
public sealed record PlotConfiguration(
    bool ValueAxisNumberFormatFromData,
    bool MekkoWidthFromSum,
    bool SmartLevelAuxiliaryPlacement,
    bool ArrangeMapBasedCagrPosition,
    bool PeakValueBasedAuxiliaryOrdering,
    bool ImprovedGanttBracketShadeZOrder,
    bool UseLegacyDateAxisLayout)
{
    /// <summary>
    /// Every switch off.
    /// </summary>
    public static PlotConfiguration Empty { get; } = new(false, false, false, false, false, false, false);

    /// <summary>
    /// The behaviour of a newly created chart.
    /// </summary>
    public static PlotConfiguration Default { get; } = FromVersion(ChartObject.CurrentVersion);

    public static PlotConfiguration FromChartObject(ChartObject chartObject) => FromVersion(chartObject.Version);

    private static PlotConfiguration FromVersion(ObjectVersion version) => new(
        ValueAxisNumberFormatFromData: version.IsEnabled(ObjectVersionFlag.ValueAxisNumberFormatFromData),
        MekkoWidthFromSum: version.IsEnabled(ObjectVersionFlag.MekkoWidthFromSum),
        SmartLevelAuxiliaryPlacement: version.IsEnabled(ObjectVersionFlag.SmartLevelAuxiliaryPlacement),
        ArrangeMapBasedCagrPosition: version.IsEnabled(ObjectVersionFlag.ArrangeMapBasedCagrPosition),
        PeakValueBasedAuxiliaryOrdering: version.IsEnabled(ObjectVersionFlag.PeakValueBasedAuxiliaryOrdering),
        ImprovedGanttBracketShadeZOrder: version.IsEnabled(ObjectVersionFlag.ImprovedGanttBracketShadeZOrder),
        UseLegacyDateAxisLayout: false);
}
