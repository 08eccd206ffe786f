/*
 * Adds a label placement customization for one target to a plot definition's style and returns the
 * rebuilt definition.
 */
using Dratanor.Foundation;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Modification.Modifiers.Settings;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Plotting;

namespace Dratanor.Oak.Core.Processes.PlotDefinitionProcesses;

public sealed class SetLabelPlacementProcess : IProcess<IPlotDefinition, IPlotDefinition>
{
    private readonly ILabelPlacement _labelPlacement;
    private readonly IStaticCustomizationTarget _target;

    public SetLabelPlacementProcess(ILabelPlacement labelPlacement, IStaticCustomizationTarget target)
    {
        // Both arguments are checked here, so Resolve can push them without further null checks.
        _labelPlacement = labelPlacement ?? throw new ArgumentNullException(nameof(labelPlacement));
        _target = target ?? throw new ArgumentNullException(nameof(target));
    }

    public IPlotDefinition Resolve(IPlotDefinition input)
    {
        // Definitions without a static style are returned untouched rather than rejected.
        if (input is not IStaticStylePlotDefinition stylePlotDefinition)
        {
            return input;
        }

        // Earlier placement entries stay, and this one is pushed alongside them.
        var newStyle = stylePlotDefinition.Style.LabelPlacement
            .Push(new StaticCustomization<ILabelPlacement>(_target, _labelPlacement))
            .Pipe(stylePlotDefinition.Style.WithLabelPlacement);

        return stylePlotDefinition.WithStyle(newStyle);
    }
}
