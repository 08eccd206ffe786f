/*
 * Describes what is selected within one plot: series, value axis, auxiliaries, auxiliary shapes,
 * connectors, labels, gridlines, axis breaks, clipping lines or the category axis. Every keyed
 * Create overload starts from the same base selection for a key and uses a with expression to set
 * exactly one part, so each result selects a single kind of element; the parameterless Create uses
 * PlotDefinitionKey.Empty.
 */
using Dratanor.Oak.Core.Modification.Modifiers;

namespace Dratanor.Oak.Core.SelectionSystem;

public sealed record PlotSelection(
    PlotDefinitionKey PlotDefinitionKey,
    ISeriesSelection SeriesSelection,
    IValueAxisSelection ValueAxisSelection,
    IAuxiliarySelection AuxiliarySelections,
    IAuxiliaryShapeSelection AuxiliaryShapeSelection,
    IDumbbellConnectorSelection DumbbellConnectorSelection,
    IWaterfallConnectorSelection WaterfallConnectorSelection,
    ILabelSelection LabelSelection,
    IGridlineSelection GridlineSelection,
    bool CategoryAxisSelected,
    IAxisBreakSelection AxisBreakSelection,
    IClippingLineSelection ClippingLineSelection = null)
{
    public static PlotSelection Create() => Create(PlotDefinitionKey.Empty);

    /// <summary>
    /// Base selection for a key: the series and the other interface-typed parts are null, while
    /// labels and gridlines get their None instances, so those two are not null here; the category
    /// axis is unselected and the clipping line keeps its null parameter default.
    /// </summary>
    public static PlotSelection Create(PlotDefinitionKey plotDefinitionKey)
    {
        return new PlotSelection(plotDefinitionKey, null, default(IValueAxisSelection), default(IAuxiliarySelection),
            default(IAuxiliaryShapeSelection), default(IDumbbellConnectorSelection), default(IWaterfallConnectorSelection),
            NoneLabelSelection.Instance, NoneGridlineSelection.Instance, false, default(IAxisBreakSelection));
    }

    /// <summary>
    /// Example: Create(key, true) gives the base selection for key with only CategoryAxisSelected
    /// changed to true.
    /// </summary>
    public static PlotSelection Create(PlotDefinitionKey plotDefinitionKey, bool categoryAxisSelected)
    {
        return Create(plotDefinitionKey) with { CategoryAxisSelected = categoryAxisSelected };
    }

    /// <summary>
    /// Auxiliaries, auxiliary shapes and each connector kind have their own overload, and the
    /// compile-time type of the argument decides which property gets set.
    /// </summary>
    public static PlotSelection Create(PlotDefinitionKey plotDefinitionKey, IAuxiliarySelection auxiliarySelection)
    {
        return Create(plotDefinitionKey) with { AuxiliarySelections = auxiliarySelection };
    }

    public static PlotSelection Create(PlotDefinitionKey plotDefinitionKey, IAuxiliaryShapeSelection auxShapeSelection)
    {
        return Create(plotDefinitionKey) with { AuxiliaryShapeSelection = auxShapeSelection };
    }

    public static PlotSelection Create(PlotDefinitionKey plotDefinitionKey, IWaterfallConnectorSelection selection)
    {
        return Create(plotDefinitionKey) with { WaterfallConnectorSelection = selection };
    }

    public static PlotSelection Create(PlotDefinitionKey plotDefinitionKey, IAxisBreakSelection axisBreakSelection)
    {
        return Create(plotDefinitionKey) with { AxisBreakSelection = axisBreakSelection };
    }

    public static PlotSelection Create(PlotDefinitionKey plotDefinitionKey, IGridlineSelection gridlineSelection)
    {
        return Create(plotDefinitionKey) with { GridlineSelection = gridlineSelection };
    }

    /// <summary>
    /// Overrides the NoneLabelSelection from the base and leaves every other part as the base set
    /// it.
    /// </summary>
    public static PlotSelection Create(PlotDefinitionKey plotDefinitionKey, ILabelSelection labelSelection)
    {
        return Create(plotDefinitionKey) with { LabelSelection = labelSelection };
    }

    public static PlotSelection Create(PlotDefinitionKey plotDefinitionKey, ISeriesSelection seriesSelection)
    {
        return Create(plotDefinitionKey) with { SeriesSelection = seriesSelection };
    }

    public static PlotSelection Create(PlotDefinitionKey plotDefinitionKey, IValueAxisSelection valueAxisSelection)
    {
        return Create(plotDefinitionKey) with { ValueAxisSelection = valueAxisSelection };
    }

    public static PlotSelection Create(
        PlotDefinitionKey plotDefinitionKey, IDumbbellConnectorSelection dumbbellConnectorSelection)
    {
        return Create(plotDefinitionKey) with { DumbbellConnectorSelection = dumbbellConnectorSelection };
    }

    /// <summary>
    /// The base never passes a clipping line, so it stays at the parameter default of null; this
    /// overload is the only one that sets it.
    /// </summary>
    public static PlotSelection Create(PlotDefinitionKey plotDefinitionKey, IClippingLineSelection clippingLineSelection)
    {
        return Create(plotDefinitionKey) with { ClippingLineSelection = clippingLineSelection };
    }
}
