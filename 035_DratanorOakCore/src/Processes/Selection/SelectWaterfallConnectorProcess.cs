/*
 * Computes the plot selection after a waterfall connector is picked, given the current plot
 * selection result and a selection mode. Resolve first compares plots: a different plot gets a
 * fresh selection of just this connector. On the same plot, ResolveSelection dispatches on Mode.
 * Union extends an existing connector selection, keeps an all-connectors selection as it is, and
 * otherwise starts fresh. Cycle and Range pass through to ResolveDirect, so Cycle, Range and
 * Direct all end in a selection of only this connector.
 */
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Processes.Selection;
using Dratanor.Oak.Core.SelectionSystem;

namespace Dratanor.Oak.Core.Processes.Selection;

public sealed class SelectWaterfallConnectorProcess : 
    IProcess<PlotSelectionResult, PlotSelection>
{
    public SelectWaterfallConnectorProcess(PlotDefinitionKey plotDefinitionKey, WaterfallConnectorDefinition definition, SelectionMode mode)
    {
        PlotDefinitionKey = plotDefinitionKey;
        Definition = definition;
        Mode = mode;
    }

    public WaterfallConnectorDefinition Definition { get; }

    public SelectionMode Mode { get; }

    public PlotDefinitionKey PlotDefinitionKey { get; }

    private IWaterfallConnectorSelection ResolveCycle(IWaterfallConnectorSelection input)
    {
        return ResolveDirect(input);
    }

    private IWaterfallConnectorSelection ResolveDirect(IWaterfallConnectorSelection input)
    {
        return WaterfallConnectorSelection.Create(Definition);
    }

    private IWaterfallConnectorSelection ResolveRange(IWaterfallConnectorSelection input)
    {
        return ResolveCycle(input);
    }

    private IWaterfallConnectorSelection ResolveSelection(PlotSelectionResult input)
    {
        // With no connectors selected yet, every mode starts from this connector alone.
        if (input.PlotSelection.WaterfallConnectorSelection == null)
        {
            return WaterfallConnectorSelection.Create(Definition);
        }

        // An unlisted mode yields null, which Resolve turns into a plot selection with no
        // connector part.
        return Mode switch
        {
            SelectionMode.Cycle => ResolveCycle(input.PlotSelection.WaterfallConnectorSelection),
            SelectionMode.Union => ResolveUnion(input.PlotSelection.WaterfallConnectorSelection),
            SelectionMode.Range => ResolveRange(input.PlotSelection.WaterfallConnectorSelection),
            SelectionMode.Direct => ResolveDirect(input.PlotSelection.WaterfallConnectorSelection),
            _ => null
        };
    }

    private IWaterfallConnectorSelection ResolveUnion(IWaterfallConnectorSelection input)
    {
        switch (input)
        {
            case WaterfallConnectorSelection wcs:
            {
                return wcs.ExtendWith(Definition);
            }

            // Picking a connector while all connectors are selected leaves the whole set selected.
            case AllWaterfallConnectorsSelection awcs:
            {
                return awcs;
            }

            default:
            {
                return WaterfallConnectorSelection.Create(Definition);
            }
        }
    }

    public PlotSelection Resolve(PlotSelectionResult input)
    {
        // When the pick lands on another plot, the old selection is dropped regardless of Mode.
        if (input.PlotSelection.PlotDefinitionKey != PlotDefinitionKey)
        {
            return PlotSelection.Create(PlotDefinitionKey, WaterfallConnectorSelection.Create(Definition));
        }

        var selection = ResolveSelection(input);

        return selection != null
            ? PlotSelection.Create(PlotDefinitionKey, selection)
            : PlotSelection.Create(PlotDefinitionKey);
    }
}
