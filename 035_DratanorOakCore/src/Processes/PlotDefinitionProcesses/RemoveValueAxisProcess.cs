/*
 * Removes one value axis, chosen by ValueAxisKey, from a plot definition. Definitions without
 * static style only get that axis's ShowAxis turned off. Scatter plots, and other definitions
 * where MaybeExclusive over all axes yields the requested one, keep the axis but hide it through
 * style customizations in RemoveLastAxis. In every other case the axis is dropped from
 * ValueAxisSettings.
 */
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modification.Modifiers.Generation1.Settings;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Modification.Styling.Targets;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Dynamic.Settings;
using Dratanor.Foundation;
using System.Collections.Immutable;

namespace Dratanor.Oak.Core.Processes.PlotDefinitionProcesses;

public sealed class RemoveValueAxisProcess : IProcess<IPlotDefinition, IPlotDefinition>
{
    public ValueAxisKey ValueAxisKey { get; }

    public RemoveValueAxisProcess(ValueAxisKey valueAxisKey)
    {
        ValueAxisKey = valueAxisKey;
    }

    /// <summary>
    /// Hides the axis instead of deleting it: zero line thickness, hidden value labels and title
    /// label. It then writes the possibly changed settings back with ReplaceValueAxis and applies
    /// the new style.
    /// </summary>
    private IPlotDefinition RemoveLastAxis(IStaticStylePlotDefinition input, ValueAxisSettings axis)
    {
        // The values are pinned only when min, max and major are all automatic: min and max become
        // 0.0 and stay automatic, and major becomes 0.0 in manual mode. If any of the three is
        // manual, the axis keeps its values.
        if (axis.MinValue.Mode == AxisValueMode.Automatic &&
            axis.MaxValue.Mode == AxisValueMode.Automatic &&
            axis.MajorValue.Mode == SettingMode.Automatic)
        {
            axis = axis.WithMinValue(ModableValue.Create(0.0, AxisValueMode.Automatic))
                .WithMaxValue(ModableValue.Create(0.0, AxisValueMode.Automatic))
                .WithMajorValue(ModableValue.Create(0.0, SettingMode.Manual));
        }

        var style = input.Style;

        // Push adds a customization for this axis key, and Pipe hands the new collection to
        // WithLineThickness, which yields a new style.
        style = style.LineThickness.Push(new StaticCustomization<double>(new SingleValueAxisCustomizationTarget(axis.Key), 0.0))
            .Pipe(style.WithLineThickness);

        style = style.Visibility
            .Push(new StaticCustomization<bool>(new ValueAxisLabelCustomizationTarget(axis.Key), false))
            .Push(new StaticCustomization<bool>(new ValueAxisTitleLabelCustomizationTarget(axis.Key), false))
            .Pipe(style.WithVisibility);

        return input.ReplaceValueAxis(axis)
            .WithStyle(style);
    }


    private IPlotDefinition ResolveLegacy(IPlotDefinition input)
    {
        return input.ValueAxisSettings.Select(x => x.Key == ValueAxisKey ? x.WithShowAxis(false) : x)
            .ToImmutableArray()
            .Pipe(input.WithValueAxisSettings);
    }

    public IPlotDefinition Resolve(IPlotDefinition input)
    {
        if (input is not IStaticStylePlotDefinition standardPlotDefinition)
        {
            return ResolveLegacy(input);
        }

        if (input is ScatterPlotDefinition)
        {
            return input.ValueAxisSettings
                .Where(x => x.Key == ValueAxisKey)
                .MaybeExclusive()
                .PipeMaybe(x => RemoveLastAxis(standardPlotDefinition, x))
                .GetValueOrDefault(input);
        }

        var hasExclusive = input.ValueAxisSettings.MaybeExclusive();
        if (hasExclusive.HasValue && hasExclusive.Value.Key == ValueAxisKey)
        {
            return RemoveLastAxis(standardPlotDefinition, hasExclusive.Value);
        }

        // For example, with axes A and B and key B, the result holds only A. A key that is not
        // present gives back the same axes as a fresh array.
        return input.ValueAxisSettings.Where(x => x.Key != ValueAxisKey)
            .ToImmutableArray()
            .Pipe(input.WithValueAxisSettings);
    }
}
