using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modification.Styling.Targets;
using Dratanor.Oak.Core.SelectionSystem;

namespace Dratanor.Oak.Core.Modification.Styling;

/// <summary>
/// The targets that style the labels selected in a plot: each kind of label selection styles the
/// labels of its own kind; a composite selection styles the labels of all its parts.
/// </summary>
public static partial class StaticCustomizationTarget
{
    /// <summary>
    /// The target of a plot's label selection, tied to that plot; null when nothing is selected
    /// that a customization can target.
    /// </summary>
    public static StaticCustomizationPlotTarget? FromSelection(PlotDefinitionKey plotDefinitionKey, ILabelSelection? labelSelection)
        => FromLabelSelection(labelSelection) is { } target ? new StaticCustomizationPlotTarget(plotDefinitionKey, target) : null;

    private static IStaticCustomizationTarget? FromLabelSelection(ILabelSelection? labelSelection) => labelSelection switch
    {
        PlotLabelSelection => new AllSeriesLabelCustomizationTarget(),
        SeriesLabelOfTypeSelection x => new SeriesLabelOfTypeCustomizationTarget(x.Type),
        SeriesLabelSelection x => new SeriesLabelCustomizationTarget(x.SeriesKey, x.Type),
        DataPointLabelSelection x => new DataPointLabelCustomizationTarget(x.SeriesKey, x.CategoryKey, x.Type),
        ScatterDataPointLabelSelection x => new ScatterDataPointLabelCustomizationTarget(x.SeriesKey, x.DataPointKey, x.Type),
        PlotCategoryLabelSelection => new AllCategoryLabelCustomizationTarget(),
        CategoryLabelSelection x => new CategoryLabelCustomizationTarget(x.CategoryKey),
        CategoryLevelLabelSelection x => new AllCategoryLabelOfLevelCustomizationTarget(x.Level),
        AllTotalLabelsSelection => new AllTotalLabelsCustomizationTarget(),
        TotalLabelTypeSelection x => new TotalLabelTypeCustomizationTarget(x.Type),
        TotalLabelSelection x => new SingleTotalLabelCustomizationTarget(x.Type, x.CategoryKey),
        ValueAxisLabelSelection x => new ValueAxisLabelCustomizationTarget(x.ValueAxisKey),
        ValueAxisTitleSelection x => new ValueAxisTitleLabelCustomizationTarget(x.ValueAxisKey),
        CategoryAxisTitleSelection => new CategoryAxisTitleCustomizationTarget(),
        GanttAxisLabelSelection => new GanttAxisLabelCustomizationTarget(),
        AuxiliaryLabelSelection x => new SingleAuxiliaryLabelCustomizationTarget(x.Key),
        AllAuxiliaryLabelsOfTypeSelection x => new AllAuxiliaryLabelsOfTypeCustomizationTarget(x.AuxiliaryType),
        AllAuxiliaryLabelsSelection => new AllAuxiliaryLabelCustomizationTarget(),
        // A part that targets nothing (e.g. no label) is left out of the composite.
        CompositeLabelSelection x => x.Selections.Select(FromLabelSelection).OfType<IStaticCustomizationTarget>().ToArray() switch
        {
            [] => null,
            [var single] => single,
            var targets => Compose(targets),
        },
        _ => null,
    };
}
