/*
 * Records a marker kind for one customization target on plot definitions whose style takes static
 * customizations. Any other plot definition comes back unchanged.
 */
using Dratanor.Foundation;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.Modification.Modifiers.Settings;
using Dratanor.Oak.Core.Modification.Styling;

namespace Dratanor.Oak.Core.Processes.PlotDefinitionProcesses;

public sealed class SetSeriesMarkerKindProcess : IProcess<IPlotDefinition, IPlotDefinition>
{
    private readonly MarkerKind _markerKind;
    private readonly IStaticCustomizationTarget _target;

    public SetSeriesMarkerKindProcess(MarkerKind markerKind, IStaticCustomizationTarget target)
    {
        _markerKind = markerKind;
        // The target is checked for null here. MarkerKind is a value type and needs no check.
        _target = target ?? throw new ArgumentNullException(nameof(target));
    }

    public IPlotDefinition Resolve(IPlotDefinition input)
    {
        if (input is not IStaticStylePlotDefinition plot) return input;

        // The new customization is pushed onto the style's MarkerKind property. WithMarkerKind
        // rebuilds the style, and WithStyle rebuilds the plot, so the input plot itself is not
        // altered.
        return plot.Style.MarkerKind.Push(new StaticCustomization<MarkerKind>(_target, _markerKind))
            .Pipe(plot.Style.WithMarkerKind)
            .Pipe(plot.WithStyle);
    }
}
