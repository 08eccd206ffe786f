/*
 * Adds a label rotation customization for one target to a plot definition's style and returns the
 * rebuilt definition.
 */
using Dratanor.Foundation;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Modification.Modifiers.Settings;
using Dratanor.Oak.Core.Modification.Styling;

namespace Dratanor.Oak.Core.Processes.PlotDefinitionProcesses;

public sealed class SetLabelRotationProcess : IProcess<IPlotDefinition, IPlotDefinition>
{
    private readonly double _rotation;
    private readonly IStaticCustomizationTarget _target;

    public SetLabelRotationProcess(double rotation, IStaticCustomizationTarget target)
    {
        // Any double is accepted here; only the target is null-checked.
        _rotation = rotation;
        _target = target ?? throw new ArgumentNullException(nameof(target));
    }

    public IPlotDefinition Resolve(IPlotDefinition input)
    {
        // Definitions without a static style pass through unchanged.
        if (input is not IStaticStylePlotDefinition stylePlotDefinition)
        {
            return input;
        }

        // The new entry is pushed onto the existing rotation list, and the style is rebuilt via
        // WithLabelRotation.
        var newStyle = stylePlotDefinition.Style.LabelRotation
            .Push(new StaticCustomization<double>(_target, _rotation))
            .Pipe(stylePlotDefinition.Style.WithLabelRotation);

        return stylePlotDefinition.WithStyle(newStyle);
    }
}
